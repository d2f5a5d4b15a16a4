using System.Text;
using DaliGatewayConfiguration.KnxComm;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;

namespace DaliGatewayConfiguration.Business.SystemManage
{
	/// <summary>
	/// SendSystemManage，表示发送消息类
	/// </summary>
	public class SendSystemManage : ISendSystemManage
    {

        /// <summary>
        /// 发送消息终止
        /// </summary>
        public void StopOperate()
        {
            int sid = GlobalDataModel.GetSessionId;
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;chal={3};", sid, (int)EnumDefine.CmdEnum.System, (int)EnumDefine.CmdSystem.Stop, GlobalDataViewModel.Instance.ChannelValue);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            GlobalDataModel.StopCode = false;
            GlobalDataModel.SendQueue = new System.Collections.Concurrent.ConcurrentQueue<KnxMessageModel<string>>();
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)EnumDefine.CmdEnum.System, (int)EnumDefine.CmdSystem.Stop);
            GlobalDataModel.StopCode = true;
        }
        /// <summary>
		/// 读取当前直流线路的总线电流和电压
		/// </summary>
        public void CurrentVoltag(string chal)
        {
            int sid = GlobalDataModel.GetSessionId;
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;chal={3};", sid, (int)EnumDefine.CmdEnum.System, (int)EnumDefine.CmdSystem.CurrentVoltag, chal);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)EnumDefine.CmdEnum.System, (int)EnumDefine.CmdSystem.CurrentVoltag);
        }

        /// <summary>
        /// 读取线路上类型
        /// </summary>
        public void ChannelType()
        {
            int sid = GlobalDataModel.GetSessionId;
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;", sid, (int)EnumDefine.CmdEnum.System, (int)EnumDefine.CmdSystem.DriveInfo);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)EnumDefine.CmdEnum.System, (int)EnumDefine.CmdSystem.DriveInfo);
        }

    }
}
