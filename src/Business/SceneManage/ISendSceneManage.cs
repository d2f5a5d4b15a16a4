/*
 * Scene sending: scene control and configuration from a model, a single scene query, and a
 * per-device scene read, which SendDeviceManage calls once per scene index.
 */
using DaliGatewayConfiguration.Models.Model;

namespace DaliGatewayConfiguration.Business.SceneManage
{
    /// <summary>
    /// 发送
    /// </summary>
    public interface ISendSceneManage
    {
        void SceneControl(SceneManageModel model);
        void SceneConfig(SceneManageModel model);
        void AskSceneConfig(string channel, string scsno);
        void DeviceSceneConfig(int sid, string chal, string adr, string cft, string type, string colourType, string scsno);
    }
}
