/*
 * Scene-management input comes through one method taking a function code and received text.
 */
using DaliGatewayConfiguration.Models.Model;

namespace DaliGatewayConfiguration.Business.SceneManage
{
    interface IReceiveSceneManage
    {
        void ReceiveSceneManageMessage(string fun, string recStr);
    }
}
