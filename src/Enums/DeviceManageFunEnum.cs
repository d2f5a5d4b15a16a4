namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 设备管理命令
    /// </summary>
    public enum DeviceManageFunEnum
    {
        /// <summary>
        /// 【下发】分配设备地址
        /// </summary>
        AddressAllot = 0x01,
        /// <summary>
        /// 【下发】查询设备
        /// </summary>
        AskDeviceList = 0x02,
        /// <summary>
        /// 【下发】查询设备配置卡
        /// </summary>
        AskDeviceConfig = 0x03,
        /// <summary>
        /// 【下发】设置设备配置
        /// </summary>
        DeviceConfig = 0x04,
        /// <summary>
        /// 【下发】设备控制命令
        /// </summary>
        DeviceControl = 0x05,
        /// <summary>
        /// 【下发】回读设备状态
        /// </summary>
        DeviceBack = 0x06,
        /// <summary>
        /// 【下发】初始化DALI地址
        /// </summary>
        InitAddress = 0x07,
        /// <summary>
        /// 【下发】获取ets send
        /// </summary>
        EtsStatus = 0x08,
        /// <summary>
        /// 【下发】获取ets send灯类型
        /// </summary>
        EtsEcgType = 0x09,
        /// <summary>
        /// 【下发】获取ets send灯组
        /// </summary>
        EtsGroupType = 0x0A,
        /// <summary>
        /// 【下发】设备碰撞配置
        /// </summary>
        DeviceAddressListConfig = 0x0B,
        /// <summary>
        /// 【下发】查询DCA的DALI地址
        /// </summary>
        DeviceAddress = 0x0C,
        /// <summary>
        /// 【下发】查询灯类型
        /// </summary>
        DeviceType = 0x0D,
        /// <summary>
        /// 【下发】设置EM地址映射
        /// </summary>
        EcgAdrMap = 0x0E,
        /// <summary>
        /// 【下发】获取EM地址映射
        /// </summary>
        AskEcgAdrMap = 0x0F,
        /// <summary>
        /// 【下发】主动下发通道对应灯主动下发场景配置及设备类型，
        /// </summary>
        AskEcgIsOpenConfig = 0x12,
        /// <summary>
        /// 设置调光曲线
        /// </summary>
        SetDimmingCurve = 0x18,
        /// <summary>
        /// 获取调光曲线
        /// </summary>
        AskDimmingCurve = 0x19
    }
}
