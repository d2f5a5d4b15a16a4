namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 组管理
    /// </summary>
    public enum GroupManageFunEnum
    {
        /// <summary>
        /// 【下发】查询灯组
        /// </summary>
        AskGroupConfig = 0x01,
        /// <summary>
        /// 【下发】设置灯组
        /// </summary>
        GroupConfig = 0x02,
        /// <summary>
        /// Device group config
        /// </summary>
        DeviceGroupConfig = 0x03,
        /// <summary>
        /// Ask device group config
        /// </summary>
        AskDeviceGroupConfig = 0x04,
    }
}
