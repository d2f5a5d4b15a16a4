namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// Knx通讯状态
    /// </summary>
    public enum KnxSendStatusEnum
    {
        /// <summary>
        /// 准备
        /// </summary>
        Preparation = 1,
        /// <summary>
        /// 发送中
        /// </summary>
        Sending = 2,
        /// <summary>
        /// 完成
        /// </summary>
        Complete = 3,
    }
}
