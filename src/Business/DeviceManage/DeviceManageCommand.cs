namespace DaliGatewayConfiguration.Business.DeviceManage
{
    /// <summary>
    /// 设备页面命令
    /// </summary>
    public class DeviceManageCommand
    {
        /// <summary>
        /// Open执行命令
        /// </summary>
        /// <param name="obj"></param>
        public static void OpenControlExecuteCommand(object obj)
        {
        }

        /// <summary>
        /// Close执行命令
        /// </summary>
        /// <param name="obj"></param>
        public static void CloseControlExecuteCommand(object obj)
        {
        }
    }
}
