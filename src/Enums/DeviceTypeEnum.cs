using System.ComponentModel;

namespace DaliGatewayConfiguration.Enums
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum DeviceTypeEnum
    {
        #region 基本功能
        /// <summary>
        /// 无
        /// </summary>
        [Description("lang2024071001")]
        Nothing = -1,
        /// <summary>
        /// 线性亮度控制
        /// </summary>
        [Description("lang2024071002")]
        LAM = 0x0,
        /// <summary>
        /// 色彩温度亮度控制
        /// </summary>
        [Description("lang2024071003")]
        CTEM = 0x01,
        /// <summary>
        /// RGB色彩亮度控制
        /// </summary>
        [Description("lang2024071004")]
        RGB = 0x02,
        /// <summary>
        /// RGBW色彩亮度控制
        /// </summary>
        [Description("lang2024071005")]
        RGBW = 0x03,
        /// <summary>
        /// XY色彩转换控制
        /// </summary>
        [Description("lang2024071006")]
        XY = 0x04,
        /// <summary>
        /// RGBWA色彩亮度控制
        /// </summary>
        [Description("lang2024071007")]
        RGBWA = 0x05,
        /// <summary>
        /// RGBWAF色彩亮度控制
        /// </summary>
        [Description("lang2024071008")]
        RGBWAF = 0x06,
        /// <summary>
        /// relay开关量输出控制
        /// </summary>
        [Description("lang2024071009")]
        RELAY = 0x07,
        /// <summary>
        /// 发光二极管
        /// </summary>
        [Description("lang2024071010")]
        EMLIG = 0x08,
        #endregion
    }
}
