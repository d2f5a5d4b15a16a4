namespace DaliGatewayConfiguration.Common;

/// <summary>
/// 报文校验（CRC-8，多项式 0x07，初始值 0）
/// </summary>
public static class Crc8Helper
{
    /// <summary>
    /// 计算校验码，返回两位大写十六进制字符串
    /// </summary>
    public static string ComputeChecksum(byte[] bytes)
    {
        // Empty input leaves crc at 0 and returns "00".
        byte crc = 0;
        foreach (byte b in bytes)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++)
            {
                // Shift left one bit, and XOR in polynomial 0x07 when the top bit falls out.
                crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
            }
        }
        return crc.ToString("X2");
    }
}
