/*
 * Handles the gateway's system-management replies. Fun "1" clears GlobalDataModel.StopCode, fun
 * "2" formats the bus current and voltage, and fun "3" extracts the channel string. The
 * current/voltage and channel results are each passed to their own static delegate, and other
 * function codes are ignored.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System;
using System.Linq;

namespace DaliGatewayConfiguration.Business.SystemManage
{
    public class ReceiveSystemManage : IReceiveSystemManage
    {

        /// <summary>
        /// DelegateMessageAction
        /// </summary>
        /// <param name="value"></param>
        public delegate void DelegateCurrentVoltag(string value);
        /// <summary>
        /// Receives the channel string taken from a channel-type reply.
        /// </summary>
        public delegate void DelegateChannelType(string value);

        /// <summary>
        /// These fields are static, so one handler is shared by every instance of the class.
        /// </summary>
        public static DelegateCurrentVoltag delegateCurrentVoltag;
        public static DelegateChannelType delegateChannelType;

        /// <summary>
        /// 接收系统管理消息
        /// </summary>
        /// <param name="fun"></param>
        /// <param name="recStr"></param>
        public void ReceiveSystemManageMessage(string fun, string recStr)
        {
            switch (fun)
            {
                case "1":
                    ReceiveStop(recStr);
                    break;
                case "2":
                    ReceiveCurrentVoltag(recStr);
                    break;
                case "3":
                    ReceiveChannelType(recStr);
                    break;
            }
        }

        public void ReceiveStop(string receive)
        {
            // The frame content is ignored here; only the flag is reset.
            GlobalDataModel.StopCode = false;
        }

        public void ReceiveCurrentVoltag(string receive)
        {
            string[] dataArray = receive.Split(';');

            string currentValue = "";
            double decVT = 0;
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
                        case "ma":
                            // ma values are appended rather than assigned, so several ma pairs in
                            // one frame are concatenated.
                            currentValue += keyValue[1];
                            break;
                        case "vt":
                            // vt is in tenths of a volt: "vt=245" becomes 24.5. A value that fails
                            // to parse leaves decVT at 0, which reports 0V.
                            double.TryParse(keyValue[1], out decVT);
                            decVT = decVT / 10;
                            break;
                        default:
                            break;
                    }
                }
            }
            // The result has the form "{current}mA/{volts}V", for example "120mA/24.5V".
            delegateCurrentVoltag.Invoke($"{currentValue}mA/{decVT}V");
        }
        public void ReceiveChannelType(string receive)
        {
            string[] dataArray = receive.Split(';');
            string chals = "";
            foreach (string da in dataArray)
            {
                // Only sections containing "chal" are split on '=', and only an exact "chal" key
                // is kept. The last match wins, and its value is passed on unparsed.
                if (!da.Contains("chal"))
                {
                    continue;
                }
                string[] paraArray = da.Split('=');
                switch (paraArray[0])
                {
                    case "chal":
                        chals = paraArray[1];
                        break;
                }
            }
            delegateChannelType.Invoke(chals);
        }

    }
}
