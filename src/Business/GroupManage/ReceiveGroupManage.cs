/*
 * Parses the gateway's group-management replies and stores each device's group list.
 * ReceiveGroupManageMessage dispatches on the function code, and only fun "4" does any work: it
 * passes the raw frame to ReceiveDeviceGroup. That method splits the frame on ';' into sections
 * and on ',' into key=value pairs, and keeps the last grps, chal and adr values it sees. It then
 * raises the static delegateDeviceGroup with the raw group string and replaces the Groups list of
 * the matching entry in GlobalDataModel.DeviceInfoList.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaliGatewayConfiguration.Business.GroupManage
{
    public class ReceiveGroupManage : IReceiveGroupManage
    {
        /// <summary>
        /// DelegateMessageAction
        /// </summary>
        /// <param name="value"></param>
        public delegate void DelegateReceiveDeviceGroup(string value);
        /// <summary>
        /// DelegateMessageAction
        /// </summary>
        public static DelegateReceiveDeviceGroup delegateDeviceGroup;

        /// <summary>
        /// 接收配置管理消息
        /// </summary>
        /// <param name="fun"></param>
        /// <param name="recStr"></param>
        public void ReceiveGroupManageMessage(string fun, string recStr)
        {
            switch (fun)
            {
                case "1":
                    break;
                case "2":
                    break;
                case "3":
                    break;
                case "4":
                    ReceiveDeviceGroup(recStr);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 读取设备内所有分组
        /// </summary>
        /// <param name="receive"></param>
        public void ReceiveDeviceGroup(string receive)
        {
            string grpStr = "";
            string chal = "";
            string adr = "";
            // Header sections such as "cmd=3" contain no comma and are skipped, so only the
            // comma-separated payload section is parsed for keys.
            string[] dataArray = receive.Split(';');
            foreach (string da in dataArray)
            {
                if (!da.Contains(","))
                {
                    continue;
                }
                string[] paraArray = da.Split(',');
                foreach (string pa in paraArray)
                {
                    string[] keyValue = pa.Split('=');
                    switch (keyValue[0])
                    {
                        case "grps":
                            grpStr = keyValue[1];
                            break;
                        case "chal":
                            chal = keyValue[1];
                            break;
                        case "adr":
                            adr = keyValue[1];
                            break;
                        default:
                            break;
                    }
                }
            }
            // A frame with no chal value returns here, before the delegate is raised and before
            // any device is updated.
            if (string.IsNullOrEmpty(chal)) return;
            if (delegateDeviceGroup != null)
            {
                delegateDeviceGroup.Invoke(grpStr);
            }
            // A device matches only when both its channel and its address equal the parsed strings
            // exactly.
            DeviceInfoModel deviceInfo = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == adr);
            if (deviceInfo == null) return;
            List<string> list = new List<string>();
            // The group string starts with '|', so splitting "|1|3" gives "", "1" and "3", and the
            // empty entry is skipped. The result is ["1","3"], and a bare "|" gives an empty list.
            foreach (string s in grpStr.Split('|'))
            {
                if (string.IsNullOrEmpty(s))
                {
                    continue;
                }
                else list.Add(s);
            }
            // The device's group list is replaced outright, not merged, so groups missing from
            // this reply are dropped.
            deviceInfo.Groups = list;
        }
    }
}
