/*
 * Upgrade-management input comes through one method taking a function code and received text.
 */
namespace DaliGatewayConfiguration.Business.UpgradationManage
{
    public interface IReceiveUpgradeManage
    {
        void ReceiveUpgradeManageMessage(string fun, string recStr);
    }
}
