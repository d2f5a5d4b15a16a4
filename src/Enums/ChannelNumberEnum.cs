namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 通道数量
    /// </summary>
    public enum ChannelNumberEnum
    {
        /// <summary>
        /// 通道1
        /// </summary>
        Chan1,
        /// <summary>
        /// 通道2
        /// </summary>
        Chan2
    }
}
