/*
 * Marks a data block as start (0), send (1) or end (2).
 */
namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 数据块标志
    /// </summary>
    public enum DataBlockFlag
    {
        Start = 0x00,
        Send = 0x01,
        End = 0x02,
    }
}
