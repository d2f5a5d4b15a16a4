namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 系统管理
    /// </summary>
    public enum SystemManageFunEnum
    {
        /// <summary>
        /// 停止
        /// </summary>
        StopOperate = 0x01,
        /// <summary>
        /// 设备页面电压电流
        /// </summary>
        CurrentVoltag = 0x02,
        /// <summary>
        /// 设置通道类型
        /// </summary>
        ChannelType = 0x03,
    }
}
