namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 数据命令
    /// </summary>
    public enum CmdEnum
    {
        /// <summary>
        /// 测试命令
        /// </summary>
        Test = 0x01,
        /// <summary>
        /// 设备管理
        /// </summary>
        DeviceManage = 0x02,
        /// <summary>
        /// 系统管理
        /// </summary>
        System = 0x03,
        /// <summary>
        /// 组管理
        /// </summary>
        GroupManage = 0x04,
        /// <summary>
        /// 场景管理
        /// </summary>
        SceneManage = 0x05,
        /// <summary>
        /// 升级管理
        /// </summary>
        Update = 0x06
    }
}
