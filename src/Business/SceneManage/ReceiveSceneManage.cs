/*
 * Parses the gateway's scene-management replies. ReceiveSceneManageMessage first drops
 * acknowledgement frames via CommonMethod.IsReceiveAck, then routes fun "3" to ReceiveDeviceScene
 * and fun "5" to ReceiveGlobalScene; other codes are ignored. Both parsers use SplitHelper to
 * break the frame into sections and key=value pairs. A device scene is built into a
 * DeviceSceneModel, reported through the static delegateDeviceScene with the raw frame, and stored
 * in the matching device's Scenes list. A global scene is only passed, field by field, to
 * delegateGlobalScene.
 */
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
            // The acknowledgement check runs before dispatch, so an ack for any function code
            // never reaches either parser.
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
            // Properties for keys absent from the frame stay at the model's defaults.
            DeviceSceneModel sModel = new DeviceSceneModel();
            string chal = "";
            string adr = "";
            string[] dataArray = SplitHelper.DataFrameSplit(receive);
            foreach (string da in dataArray)
            {
                // Sections without parameter pairs, such as the header fields, are skipped.
                if (!SplitHelper.ParameterContains(da))
                {
                    continue;
                }
                string[] paraArray = SplitHelper.ParameterSplit(da);

                foreach (string pa in paraArray)
                {
                    string[] keyValue = SplitHelper.KeyValueSplit(pa);
                    switch (keyValue[0])
                    {
                        case "chal":
                            chal = keyValue[1];
                            break;
                        case "adr":
                            adr = keyValue[1];
                            break;
                        case "scsno":
                            // The scene number becomes the key that identifies this scene in the
                            // device's list during the replace step below.
                            sModel.No = keyValue[1];
                            break;
                        // The cty and type values are read but discarded.
                        case "cty":
                            break;
                        case "type":
                            break;
                        case "enb":
                            // A non-numeric enb value makes int.Parse throw a FormatException,
                            // which ends the method before the delegate is raised and before
                            // anything is stored.
                            sModel.IsEnabled = int.Parse(keyValue[1]);
                            break;
                        case "bt":
                            sModel.Brightness = keyValue[1];
                            break;
                        case "ct":
                            sModel.ColourTemperature = keyValue[1];
                            break;
                        case "rgb":
                            // Index 0 is empty because the value starts with '|'. For example,
                            // "rgb=|255|128|0" gives R=255, G=128 and B=0. If a frame carries both
                            // rgb and rgbw, whichever comes later overwrites R, G and B.
                            sModel.ColourR = keyValue[1].Split('|')[1];
                            sModel.ColourG = keyValue[1].Split('|')[2];
                            sModel.ColourB = keyValue[1].Split('|')[3];
                            break;
                        case "rgbw":
                            // This uses the same layout as rgb, with the white channel at index 4;
                            // for example, "rgbw=|255|0|0|10" gives W=10.
                            sModel.ColourR = keyValue[1].Split('|')[1];
                            sModel.ColourG = keyValue[1].Split('|')[2];
                            sModel.ColourB = keyValue[1].Split('|')[3];
                            sModel.ColourW = keyValue[1].Split('|')[4];
                            break;
                        case "xy":
                            // The xy value is laid out as "|X|Y", so X is at index 1 and Y at
                            // index 2.
                            sModel.ColourX = keyValue[1].Split('|')[1];
                            sModel.ColourY = keyValue[1].Split('|')[2];
                            break;
                        default:
                            break;
                    }
                }
            }
            // Subscribers receive the raw frame rather than the parsed model, and the delegate is
            // raised even if no known device matches.
            if (delegateDeviceScene!=null)
            {
                delegateDeviceScene.Invoke(receive);
            }
            DeviceInfoModel deviceInfo = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == adr);
            if (deviceInfo == null) return;
            // An existing scene with the same number is removed and the new one appended, so an
            // updated scene moves to the end of the list.
            var oldScene = deviceInfo.Scenes.FirstOrDefault(f => f.No == sModel.No);
            if (oldScene == null)
            {
                deviceInfo.Scenes.Add(sModel);
            }
            else
            {
                deviceInfo.Scenes.Remove(oldScene);

                deviceInfo.Scenes.Add(sModel);
            }
        }

        /// <summary>
        /// ReceiveGlobalScene
        /// </summary>
        /// <param name="receive"></param>
        public static void ReceiveGlobalScene(string receive)
        {
            // ct and colour default to "N/A", so the delegate reports that value when the frame
            // omits them; the other fields default to empty.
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
                    string[] keyValue = SplitHelper.KeyValueSplit(pa);
                    switch (keyValue[0])
                    {
                        case "scsno":
                            scsno = keyValue[1];
                            break;
                        case "ksno":
                            ksno = keyValue[1];
                            break;
                        case "chal":
                            chal = keyValue[1];
                            break;
                        case "nub":
                            nub = keyValue[1];
                            break;
                        case "type":
                            type = keyValue[1];
                            break;
                        case "enb":
                            enb = keyValue[1];
                            break;
                        case "bt":
                            bt = keyValue[1];
                            break;
                        case "ct":
                            ct = keyValue[1];
                            break;
                        // All three colour forms land in the one colour string, kept raw with its
                        // leading '|'. The last one in the frame wins.
                        case "rgb":
                        case "rgbw":
                        case "xy":
                            colour = keyValue[1];
                            break;
                        case "ft":
                            ft = keyValue[1];
                            break;
                        default:
                            break;
                    }
                }
            }
            // Global scenes are not stored in GlobalDataModel; the delegate is their only output.
            if (delegateGlobalScene != null)
            {
                delegateGlobalScene.Invoke(scsno, ksno, chal, nub, type, enb, bt, ct, colour,ft);
            }
        }
    }
}
