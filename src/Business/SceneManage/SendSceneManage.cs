/*
 * Builds scene-management frames and queues them for sending. There are two kinds: global scene
 * control and configuration taken from a SceneManageModel, and queries for a global scene or a
 * device's scene. Each frame is "sid;cmd;fun;pst=0;payload;" followed by a CRC-8 checksum of that
 * text, wrapped in '#' and '*'. It is queued through SendMessage.EnqueueSendQueue, keyed by
 * session id, command code and function code.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.KnxComm;
using DaliGatewayConfiguration.Models.Model;
using System.Text;

namespace DaliGatewayConfiguration.Business.SceneManage
{
    public class SendSceneManage : ISendSceneManage
    {
        /// <summary>
        /// SceneControl
        /// </summary>
        /// <param name="model"></param>
        public void SceneControl(SceneManageModel model)
        {
            int sid = GlobalDataModel.GetSessionId;
            // An empty ColourW selects the rgb form and sends rgbw blank; otherwise rgb is sent
            // blank and rgbw carries four channels. For example, R=255, G=0, B=0 with no W gives
            // "rgb=|255|0|0,rgbw=||||", while W=10 gives "rgb=|||,rgbw=|255|0|0|10".
            string rgbValue = string.IsNullOrEmpty(model.ColourW) ? "rgb=|" + model.ColourR + "|" + model.ColourG + "|" + model.ColourB + ",rgbw=||||" : "rgb=|||,rgbw=|" + model.ColourR + "|" + model.ColourG + "|" + model.ColourB + "|" + model.ColourW;
            // The payload is concatenated from three format calls, and only the last one ends with
            // ';'. The result is a single ';'-terminated section of comma-separated pairs.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;scsno={3},ksno={4},ft={5},chal={6},nub={7}", sid, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.GlobalSceneControl, model.Scsno, model.Ksno, model.GradientTime, model.Channel, model.Number) +
                string.Format(",enb={0},type={1},bt={2},ct={3},{4},xy=|{5}|{6}", model.IsEnable, model.Type, model.Brightness, model.ColourTemperature, rgbValue, model.ColourX, model.ColourY) +
                string.Format(",kb={0},kct={1},kc={2};", model.KeepBrightness, model.KeepColourTemperature, model.KeepColour);
            string sendStr = "#" + cmdStr + Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr)) + "*";
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.GlobalSceneControl);
        }


        /// <summary>
        /// 场景配置
        /// </summary>
        /// <param name="model"></param>
        public void SceneConfig(SceneManageModel model)
        {
            int sid = GlobalDataModel.GetSessionId;
            // The colour fields follow the same rgb/rgbw selection as in SceneControl.
            string rgbValue = string.IsNullOrEmpty(model.ColourW) ? "rgb=|" + model.ColourR + "|" + model.ColourG + "|" + model.ColourB + ",rgbw=||||" : "rgb=|||,rgbw=|" + model.ColourR + "|" + model.ColourG + "|" + model.ColourB + "|" + model.ColourW;
            // The fields are the same as in SceneControl, but the function code is
            // GlobalSceneConfig and the payload is built from two format calls.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;scsno={3},ksno={4},ft={5},chal={6},nub={7}", sid, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.GlobalSceneConfig, model.Scsno, model.Ksno, model.GradientTime, model.Channel, model.Number) +
                string.Format(",enb={0},type={1},bt={2},ct={3},{4},xy=|{5}|{6},kb={7},kct={8},kc={9};", model.IsEnable, model.Type, model.Brightness, model.ColourTemperature, rgbValue, model.ColourX, model.ColourY, model.KeepBrightness, model.KeepColourTemperature, model.KeepColour);
            string sendStr = "#" + cmdStr + Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr)) + "*";
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.GlobalSceneConfig);
        }

        /// <summary>
        /// 询问场景配置
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="scsno"></param>
        public void AskSceneConfig(string channel, string scsno)
        {
            int sid = GlobalDataModel.GetSessionId;
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;chal={3},scsno={4};", sid, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.AskGlobalSceneConfig, channel, scsno);
            string sendStr = "#" + cmdStr + Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr)) + "*";
            // Passes an extra argument of 60 that the other scene calls omit.
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.AskGlobalSceneConfig, 60);
        }

        /// <summary>
        ///设备内场景配置
        /// </summary>
        public void DeviceSceneConfig(int sid, string chal, string adr, string cft, string type, string colourType, string scsno)
        {
            // Uses the caller's sid and sends the AskDeviceSceneConfig function code with channel,
            // address, cft, type, cty and scene number.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;chal={3},adr={4},cft={5},type={6},cty={7},scsno={8};", sid, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.AskDeviceSceneConfig, chal, adr, cft, type, colourType, scsno);
            string sendStr = "#" + cmdStr + Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr)) + "*";
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.AskDeviceSceneConfig);
        }
    }
}
