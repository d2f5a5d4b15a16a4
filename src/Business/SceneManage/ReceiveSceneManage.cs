using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaliGatewayConfiguration.Business.SceneManage
{
    public class ReceiveSceneManage : IReceiveSceneManage
    {
        /// <summary>
        /// DelegateMessageAction
        /// </summary>
        /// <param name="value"></param>
        public delegate void DelegateReceiveDeviceScene(string value);
        /// <summary>
        /// DelegateMessageAction
        /// </summary>
        /// <param name="value"></param>
        public delegate void DelegateReceiveGlobalScene(string scsno,string ksno, string chal, string nub, string type, string enb, string bt, string ct, string colour,string ft);
        /// <summary>
        /// DelegateMessageAction ReceiveDeviceScene
        /// </summary>
        public static DelegateReceiveDeviceScene delegateDeviceScene;
        /// <summary>
        /// DelegateMessageAction ReceiveGlobalScene
        /// </summary>
        public static DelegateReceiveGlobalScene delegateGlobalScene;

        /// <summary>
        /// 接收场景管理消息
        /// </summary>
        /// <param name="fun"></param>
        /// <param name="recStr"></param>
        public void ReceiveSceneManageMessage(string fun, string recStr)
        {
            if (CommonMethod.IsReceiveAck(recStr))
            {
                return;
            }
            
            switch (fun)
            {
                case "1":
                    break;
                case "2":
                    break;
                case "3":
                    ReceiveDeviceScene(recStr);
                    break;
                case "4":
                    break;
                case "5":
                    ReceiveGlobalScene(recStr);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// ReceiveDeviceScene
        /// </summary>
        /// <param name="receive"></param>
        public static void ReceiveDeviceScene(string receive)
        {
            DeviceSceneModel sModel = new DeviceSceneModel();
            string chal = "";
            string adr = "";
            string[] dataArray = SplitHelper.DataFrameSplit(receive);
            foreach (string da in dataArray)
            {
                if (!SplitHelper.ParameterContains(da))
                {
                    continue;
                }
                string[] paraArray = SplitHelper.ParameterSplit(da);

                foreach (string pa in paraArray)
                {
                    string[] marr = SplitHelper.KeyValueSplit(pa);
                    switch (marr[0])
                    {
                        case "chal":
                            chal = marr[1];
                            break;
                        case "adr":
                            adr = marr[1];
                            break;
                        case "scsno":
                            sModel.No = marr[1];
                            break;
                        case "cty":
                            break;
                        case "type":
                            break;
                        case "enb":
                            sModel.IsEnabled = int.Parse(marr[1]);
                            break;
                        case "bt":
                            sModel.Brightness = marr[1];
                            break;
                        case "ct":
                            sModel.ColourTemperature = marr[1];
                            break;
                        case "rgb":
                            sModel.ColourR = marr[1].Split('|')[1];
                            sModel.ColourG = marr[1].Split('|')[2];
                            sModel.ColourB = marr[1].Split('|')[3];
                            break;
                        case "rgbw":
                            sModel.ColourR = marr[1].Split('|')[1];
                            sModel.ColourG = marr[1].Split('|')[2];
                            sModel.ColourB = marr[1].Split('|')[3];
                            sModel.ColourW = marr[1].Split('|')[4];
                            break;
                        case "xy":
                            sModel.ColourX = marr[1].Split('|')[1];
                            sModel.ColourY = marr[1].Split('|')[2];
                            break;
                        default:
                            break;
                    }
                }
            }
            if (delegateDeviceScene!=null)
            {
                delegateDeviceScene.Invoke(receive);
            }
            DeviceInfoModel deviceInfo = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == adr);
            if (deviceInfo == null) return;
            var scenes = deviceInfo.Scenes.FirstOrDefault(f => f.No == sModel.No);
            if (scenes == null)
            {
                deviceInfo.Scenes.Add(sModel);
            }
            else
            {
                deviceInfo.Scenes.Remove(scenes);
                deviceInfo.Scenes.Add(sModel);
            }
        }

        /// <summary>
        /// ReceiveGlobalScene
        /// </summary>
        /// <param name="receive"></param>
        public static void ReceiveGlobalScene(string receive)
        {
            string scsno = "";
            string ksno = "";
            string chal = "";
            string nub = "";
            string type = "";
            string enb = "";
            string bt = "";
            string ct = "N/A";
            string colour = "N/A";
            string ft = "";
            string[] dataArray = SplitHelper.DataFrameSplit(receive);
            foreach (string da in dataArray)
            {
                if (!SplitHelper.ParameterContains(da))
                {
                    continue;
                }
                string[] paraArray = SplitHelper.ParameterSplit(da);

                foreach (string pa in paraArray)
                {
                    string[] marr = SplitHelper.KeyValueSplit(pa);
                    switch (marr[0])
                    {
                        case "scsno":
                            scsno = marr[1];
                            break;
                        case "ksno":
                            ksno = marr[1];
                            break;
                        case "chal":
                            chal = marr[1];
                            break;
                        case "nub":
                            nub = marr[1];
                            break;
                        case "type":
                            type = marr[1];
                            break;
                        case "enb":
                            enb = marr[1];
                            break;
                        case "bt":
                            bt = marr[1];
                            break;
                        case "ct":
                            ct = marr[1];
                            break;
                        case "rgb":
                        case "rgbw":
                        case "xy":
                            colour = marr[1];
                            break;
                        case "ft":
                            ft = marr[1];
                            break;
                        default:
                            break;
                    }
                }
            }
            if (delegateGlobalScene != null)
            {
                delegateGlobalScene.Invoke(scsno, ksno, chal, nub, type, enb, bt, ct, colour,ft);
            }
        }
    }
}
