/*
 * String codes for device role (control "0", input "1") and initialisation mode (bus "0", no
 * address "1").
 */
namespace DaliGatewayConfiguration.Enums
{

    public static class DeviceStaticType
    {
        public static readonly string DeviceControlType = "0";

        public static readonly string DeviceInputType = "1";

        // 0:表示数据总线方式初始化代码
        public static readonly string DeviceInitBus = "0";

        //1:表示没有地址初始化代码
        public static readonly string DeviceInitNoAddress = "1";

    }
}
