/*
 * Builds group-management frames and queues them for sending. Each method formats
 * "sid;cmd=..;fun=..;pst=0;payload;", appends a CRC-8 checksum of that text's ASCII bytes, and
 * wraps the result in '#' and '*'. It then hands the frame to SendMessage.EnqueueSendQueue with
 * the same session id, command code and function code.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System.Collections.Generic;
using System.Text;

namespace DaliGatewayConfiguration.Business.GroupManage
{
    public class SendGroupManage : ISendGroupManage
    {
        /// <summary>
        /// 设备分组配置
        /// </summary>
        /// <param name="chal"></param>
        /// <param name="adr"></param>
        /// <param name="ecgadr"></param>
        /// <param name="gs"></param>
        public void DeviceGroupConfig(string chal, string adr, string ecgadr, List<string> gs)
        {
            // A new session id is taken for each configuration frame, whereas ReadDeviceConfigInfo
            // uses the sid its caller passes in.
            int sid = GlobalDataModel.GetSessionId;
            string gsStr = string.Join("|", gs);
            // For example, gs ["1","3"] produces "grps=|1|3", and an empty gs produces "grps=|".
            // ReceiveDeviceGroup expects this leading '|' and drops the empty entry it creates.
            string deviceStr = "chal=" + chal + ",adr=" + adr + ",no=" + ecgadr + ",grps=|" + gsStr;
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;{3};", sid, (int)CmdEnum.GroupManage, (int)GroupManageFunEnum.DeviceGroupConfig, deviceStr);
            // The checksum covers only cmdStr, not the '#' and '*' delimiters.
            string sendStr = "#" + cmdStr + Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr)) + "*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.GroupManage, (int)GroupManageFunEnum.DeviceGroupConfig);
        }

        /// <summary>
        /// 读取设备配置信息
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="chal"></param>
        /// <param name="adr"></param>
        /// <param name="cft"></param>
        public void ReadDeviceConfigInfo(int sid,string chal, string adr, string cft)
        {
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;chal={3},adr={4},cft={5};", sid, (int)CmdEnum.GroupManage, (int)GroupManageFunEnum.AskDeviceGroupConfig, chal, adr, cft);
            string sendStr = "#" + cmdStr + Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr)) + "*";
            KnxComm.SendMessage.EnqueueSendQueue(sid,sendStr, (int)CmdEnum.GroupManage, (int)GroupManageFunEnum.AskDeviceGroupConfig);
        }
    }
}
