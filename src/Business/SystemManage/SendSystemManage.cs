/*
 * Builds system-management frames and queues them for sending: stopping an operation, reading a
 * channel's bus current and voltage, and reading channel types. Each frame is
 * "sid;cmd;fun;pst=0;..." with a CRC-8 checksum of that text appended, wrapped in '#' and '*', and
 * is enqueued with its session id and codes.
 */
using System.Text;
using DaliGatewayConfiguration.KnxComm;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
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
            // The channel comes from GlobalDataViewModel.Instance.ChannelValue rather than from a
            // parameter.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;chal={3};", sid, (int)CmdEnum.System, (int)SystemManageFunEnum.StopOperate, GlobalDataViewModel.Instance.ChannelValue);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            // StopCode is cleared first. The send queue is then replaced by a new empty
            // ConcurrentQueue, which discards every pending frame. The stop frame is enqueued into
            // the new queue, and only then is StopCode set true; ReceiveStop clears it again when
            // the reply arrives.
            GlobalDataModel.StopCode = false;
            GlobalDataModel.SendQueue = new System.Collections.Concurrent.ConcurrentQueue<KnxMessageModel<string>>();
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.System, (int)SystemManageFunEnum.StopOperate);
            GlobalDataModel.StopCode = true;
        }
        /// <summary>
		/// 读取当前直流线路的总线电流和电压
		/// </summary>
        public void CurrentVoltag(string chal)
        {
            int sid = GlobalDataModel.GetSessionId;
            // The channel is passed in by the caller, unlike StopOperate.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;chal={3};", sid, (int)CmdEnum.System, (int)SystemManageFunEnum.CurrentVoltag, chal);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.System, (int)SystemManageFunEnum.CurrentVoltag);
        }

        /// <summary>
        /// 读取线路上类型
        /// </summary>
        public void ChannelType()
        {
            int sid = GlobalDataModel.GetSessionId;
            // This frame has no payload section, so the text ends at "pst=0;" and the checksum
            // follows directly.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;", sid, (int)CmdEnum.System, (int)SystemManageFunEnum.ChannelType);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.System, (int)SystemManageFunEnum.ChannelType);
        }

    }
}
