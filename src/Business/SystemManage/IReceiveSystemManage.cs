/*
 * System-management input: a dispatcher taking a function code and received text, plus stop,
 * current-voltage and channel-type handlers.
 */
namespace DaliGatewayConfiguration.Business.SystemManage
{
    public interface IReceiveSystemManage
    {
        void ReceiveSystemManageMessage(string fun, string recStr);
        void ReceiveStop(string receive);
        void ReceiveCurrentVoltag(string receive);
        void ReceiveChannelType(string receive);
    }
}
