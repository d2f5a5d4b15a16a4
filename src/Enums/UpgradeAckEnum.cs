namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 升级ACK
    /// </summary>
    public enum UpgradeAckEnum
    {
        /// <summary>
        ///  0x01 数据包类型错误
        /// </summary>
        DATATYPEFAILT = 0x01,
        /// <summary>
        /// 0x02 数据包长度错误
        /// </summary>
        DATALENFAILT = 0x02,
        /// <summary>
        /// 0x03 校验码值失败
        /// </summary>
        CHECKCODEFAILT = 0x03,
        /// <summary>
        /// 0x04 结束码值失败
        /// </summary>
        FINISHCODEFAILT = 0x04,
        /// <summary>
        /// 0x05 段数值失败
        /// </summary>
        SENGMENTNUMBFAILT = 0x05,
        /// <summary>
        /// 0x08 查询码值失败
        /// </summary>
        QUERYCODEFAILT = 0x08,
        /// <summary>
        /// 0x09 最大数据包长度错误
        /// </summary>
        MAXLENFAILT = 0x09,
        /// <summary>
        /// 0x0a FLASH操作错误
        /// </summary>
        FLASHFAILT = 0x0A,
        /// <summary>
        /// 大于总包数
        /// </summary>
        frameNumbFAILT = 0x51,
        /// <summary>
        /// 大于总包数
        /// </summary>
        frameNumbFAILT01 = 0x52,
        /// <summary>
        /// 大于总包数
        /// </summary>
        frameNumbcontradictionFAILT = 0x53,
        /// <summary>
        /// 大于最大总包数
        /// </summary>
        frameMaxNumbFAILT = 0x54,
        /// <summary>
        /// MCU失败
        /// </summary>
        MCUACKFAILT = 0xC0,
        /// <summary>
        /// MCU未完成失败
        /// </summary>
        MCUNOTFINISHFAILT = 0xC1,
        /// <summary>
        /// 成功 收到OK
        /// </summary>
        SUCCESS = 0xF1,
        /// <summary>
        /// 失败 收到NG
        /// </summary>
        FAILT = 0xF8,
    }
}
