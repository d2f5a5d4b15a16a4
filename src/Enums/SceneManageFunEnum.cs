namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 场景管理
    /// </summary>
    public enum SceneManageFunEnum
    {
        /// <summary>
        ///  【下发】场景控制命令
        /// </summary>
        GlobalSceneControl = 0x01,
        /// <summary>
        /// 【下发】设置设备地址场景
        /// </summary>
        DeviceSceneConfig = 0x02,
        /// <summary>
        /// 【下发】查询设备场景
        /// </summary>
        AskDeviceSceneConfig = 0x03,
        /// <summary>
        /// 【下发】设置全局场景
        /// </summary>
        GlobalSceneConfig = 0x04,
        /// <summary>
        /// 【下发】查询全局场景
        /// </summary>
        AskGlobalSceneConfig = 0x05,
    }
}
