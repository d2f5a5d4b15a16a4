using System.ComponentModel;

namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 设备状态
    /// </summary>
    public enum DeviceStatusEnum
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0x00,
        /// <summary>
        /// 灯具故障
        /// </summary>
        [Description("Lamp")]
        LampFault = 0x01,
        /// <summary> 
        /// 安培电压故障
        /// </summary>
        [Description("ECG")]
        AmperiteFault = 0x02,
        /// <summary>
        /// 灯具和安培电压故障
        /// </summary>
        LampAndAmperiteFault = 0x03,
    }
}
