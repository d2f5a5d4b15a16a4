namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// Knx通讯类型
    /// </summary>
    public enum KnxCommTypeEnum
    {
        /// <summary>
        /// 发送
        /// </summary>
        Send = 0x01,
        /// <summary>
        /// 接收
        /// </summary>
        Receive = 0x02,
    }
}
