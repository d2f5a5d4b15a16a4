/*
 * Builds firmware-upgrade frames addressed to a device id and queues them for sending. They cover
 * host type and host info queries, start, firmware length, numbered data frames, finish and a
 * status check. Each frame is "sid;cmd=Update;fun;pst=0;deviceid=...;" plus any extra pairs, with
 * a CRC-8 checksum of that text, wrapped in '#' and '*'. Every method takes a new session id and
 * enqueues the frame with its command and function codes; the methods do not call one another.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System.Text;

namespace DaliGatewayConfiguration.Business.UpgradationManage
{
    public class SendUpgradeManage : ISendUpgradeManage
    {
        /// <summary>
        /// 查询主机类型
        /// </summary>
        /// <param name="id">主机地址</param>
        public void QueryHostType(string id)
        {
            int sid = GlobalDataModel.GetSessionId;
            // The payload is only the device id, for example "deviceid=1;".
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;deviceid={3};", sid, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.HostType, id);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.HostType);
        }

        /// <summary>
        /// 查询主机信息
        /// </summary>
        /// <param name="id">主机地址</param>
        public void QueryHostInfo(string id)
        {
            int sid = GlobalDataModel.GetSessionId;
            // This is the same frame shape as QueryHostType, differing only in the function code.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;deviceid={3};", sid, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.HostInfo, id);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.HostInfo);
        }

        /// <summary>
        /// 更新固件长度
        /// </summary>
        /// <param name="id"></param>
        /// <param name="len"></param>
        public void UpdateFirmwareLen(string id,long len)
        {
            int sid = GlobalDataModel.GetSessionId;
            // The long length is written in decimal as the second pair of the payload.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;deviceid={3},firewarelen={4};", sid, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareLen, id, len);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareLen);
        }

        /// <summary>
        /// 更新固件数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="num"></param>
        /// <param name="flag"></param>
        /// <param name="len"></param>
        /// <param name="data"></param>
        public void UpdateFirmwareData(string id, int num, int flag, int len, string data)
        {
            int sid = GlobalDataModel.GetSessionId;
            // The data ({6}) is written before the length ({7}), so the wire order differs from
            // the parameter order. For example, num=3, flag=0, len=4 and data "ABCD" give
            // "framenum=3,fireflag=0,firefirewaredata=ABCD,firedatalen=4".
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;deviceid={3},framenum={4},fireflag={5},firefirewaredata={6},firedatalen={7};", sid, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareData, id, num, flag, data, len);
            // Encoding.ASCII turns any non-ASCII character in data into '?' before the checksum is
            // computed.
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareData);
        }

        /// <summary>
        /// 升级结束
        /// </summary>
        /// <param name="id"></param>
        /// <param name="len"></param>
        public void UpdateFinish(string id, long len)
        {
            int sid = GlobalDataModel.GetSessionId;
            // The payload has the same shape as UpdateFirmwareLen, but the FirmwareFinish function
            // code is sent.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;deviceid={3},firewarelen={4};", sid, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareFinish, id, len);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareFinish);
        }

        /// <summary>
        /// 升级请开始命令
        /// </summary>
        /// <param name="id"></param>
        public void UpdateFirmwareStart(string id)
        {
            int sid = GlobalDataModel.GetSessionId;
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;deviceid={3};", sid, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareStart, id);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            // Passes an extra argument of 20 that the length, data and finish frames omit.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.FirmwareStart, 20);
        }

        /// <summary>
        /// 查询升级状态
        /// </summary>
        /// <param name="id"></param>
        public void CheckUpdate(string id)
        {
            int sid = GlobalDataModel.GetSessionId;
            // The payload is only the device id, sent with the Check function code.
            string cmdStr = string.Format("{0};cmd={1};fun={2};pst=0;deviceid={3};", sid, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.Check, id);
            string cksh = Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(cmdStr));
            string sendStr = "#" + cmdStr + cksh + "*";
            // Passes an extra argument of 60, as AskSceneConfig does.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendStr, (int)CmdEnum.Update, (int)UpgradationManageFunEnum.Check, 60);
        }
    }
}
