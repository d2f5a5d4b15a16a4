namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 数据收到状态
    /// </summary>
    public enum ReceiveAckEnum
    {
        /// <summary>
        /// 失败
        /// </summary>
        Fail = 0x00,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0x01,
    }
}
