namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 升级管理实体
    /// </summary>
    public enum UpgradationManageFunEnum
    {
        /// <summary>
        /// 查询硬件信息
        /// </summary>
        HostType = 0x01,
        /// <summary>
        /// 查询硬件信息
        /// </summary>
        HostInfo = 0x02,
        /// <summary>
        /// 数据包长度
        /// </summary>
        FirmwareLen = 0x03,
        /// <summary>
        /// 数据
        /// </summary>
        FirmwareData = 0x04,
        /// <summary>
        /// 数据结束
        /// </summary>
        FirmwareFinish = 0x05,
        /// <summary>
        /// 开始更新
        /// </summary>
        FirmwareStart = 0x06,
        /// <summary>
        /// 检查更新
        /// </summary>
        Check = 0x07,
    }
}
