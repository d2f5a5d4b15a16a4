namespace DaliGatewayConfiguration.Business.SystemManage
{
    /// <summary>
    /// Only CurrentVoltag takes a channel; StopOperate and ChannelType take no arguments.
    /// </summary>
    public interface ISendSystemManage
    {
        /// <summary>
        /// 停止
        /// </summary>
        void StopOperate();
        /// <summary>
        /// 电压电流
        /// </summary>
        void CurrentVoltag(string chal);
        /// <summary>
        /// 设置通道类型
        /// </summary>
        void ChannelType();
    }
}
