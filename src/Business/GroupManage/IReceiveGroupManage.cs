/*
 * Group-management input comes through one method taking a function code and received text.
 */
namespace DaliGatewayConfiguration.Business.GroupManage
{
    public interface IReceiveGroupManage
    {
        void ReceiveGroupManageMessage(string fun, string recStr);
    }
}
