/*
 * Parses gateway replies about devices, chosen by a function code, and writes the results into the
 * shared GlobalDataModel collections and the device cards. ReceiveDeviceManageMessage hands the
 * reply text to one parser per code. Each parser splits the text into frames, comma-separated
 * parameters and key=value pairs, then finds matching device, ECG or group entries and updates
 * them in place. Results that views need go out through four static delegates; every instance
 * shares them, and each is called only when a handler is set. Several lookups match only when
 * GlobalDataViewModel.Instance.ChannelValue equals the reply's channel, so replies for other
 * channels are dropped.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Linq;
using DaliGatewayConfiguration.Business.GroupManage;
using DaliGatewayConfiguration.Business.SceneManage;

namespace DaliGatewayConfiguration.Business.DeviceManage
{
    /// <summary>
    /// Receiving side of device management. Each instance creates its own sender objects, while the
    /// notification delegates below are static and shared by all instances.
    /// </summary>
    public class ReceiveDeviceManage : IReceiveDeviceManage
    {
        #region Delegates

        /// <summary>
        /// Signature for diagnosis subscribers; they get the whole raw status reply text, not a
        /// parsed model.
        /// </summary>
        public delegate void DelegateDeviceDiagnosis(string value);

        /// <summary>
        /// Signature for subscribers that get a parsed device configuration after it has passed
        /// through CommonMethod.DeviceInfoListChange.
        /// </summary>
        public delegate void DelegateDeviceConfig(DeviceInfoModel value);

        /// <summary>
        /// Signature for subscribers that get the ECG address conflict collection built by
        /// ReceiveDeviceAddress.
        /// </summary>
        public delegate void DelegateDeviceClashAddress(ObservableCollection<EtsEcgModel> value);

        /// <summary>
        /// Signature for subscribers that get the dimming curve value exactly as it appears after
        /// "cur=" in the reply.
        /// </summary>
        public delegate void DelegateDeviceDimmingCurve(string value);

        #endregion

        #region Field

        /// <summary>
        /// These are static, so a handler set from any view is used by every instance. Each parser
        /// checks for null before calling, so with no subscriber the notification is simply
        /// dropped.
        /// </summary>
        public static DelegateDeviceConfig delegateDeviceConfig;
        public static DelegateDeviceClashAddress delegateDeviceClashAddress;
        public static DelegateDeviceDiagnosis delegateDeviceDiagnosis;
        public static DelegateDeviceDimmingCurve delegateDeviceDimmingCurve;
        /// <summary>
        /// Used by ReceiveDeviceAddress to send type and status queries once a reply reports no ECG
        /// address conflict.
        /// </summary>
        private readonly ISendDeviceManage sendDeviceManage;
        private readonly ISendGroupManage sendGroupManage;
        private readonly ISendSceneManage sendSceneManage;

        #endregion

        #region Method

        /// <summary>
        /// Routes one reply to its parser by the function code string; codes not listed are ignored
        /// without error. recStr is passed on unchanged, so each parser does its own splitting.
        /// </summary>
        public void ReceiveDeviceManageMessage(string fun, string recStr)
        {
            switch (fun)
            {
                case "2":
                    ReceiveDeviceList(recStr);
                    break;
                case "3":
                    ReceiveDeviceDetail(recStr);
                    break;
                case "6":
                    ReceiveDeviceStatus(recStr);
                    break;
                case "8":
                    ReceiveEtsDataBaseStatus(recStr);
                    break;
                case "9":
                    ReceiveEtsDatabaseEcgType(recStr);
                    break;
                case "10":
                    ReceiveEtsDatabaseGroupType(recStr);
                    break;
                case "12":
                    ReceiveDeviceAddress(recStr);
                    break;
                case "13":
                    ReceiveDeviceType(recStr);
                    break;
                case "14":
                    ReceiveEcgAddressMap(recStr);
                    break;
                case "15":
                    ReceiveGetEcgAddressMap(recStr);
                    break;
                case "18":
                    ReceiveAskEcgOpenDcaConfig(recStr);
                    break;
                case "25":
                    ReceiveAskDimmingCurve(recStr);
                    break;
            }
        }

        /// <summary>
        /// Each instance gets fresh sender objects; the fields are readonly and are never replaced
        /// afterwards.
        /// </summary>
        public ReceiveDeviceManage()
        {
            sendDeviceManage = new SendDeviceManage();
            sendGroupManage = new SendGroupManage();
            sendSceneManage = new SendSceneManage();
        }

        /// <summary>
        /// 监控-接收-接收设备列表信息（解析接收的数据）
        /// </summary>
        public void ReceiveDeviceList(string receive)
        {
            // One model collects the pairs from every segment, so when a key appears in several
            // segments the last one wins. For example, "chal=1,adr=5;chal=1,adr=7" leaves adr at
            // 7.
            DeviceInfoModel card = new DeviceInfoModel();
            string[] recList = receive.Split(';');
            foreach (string str in recList)  // 分析接收字符串
            {
                // Segments without a comma are skipped entirely, so a segment holding a single
                // key=value pair is never read.
                if (str.Contains(",")) //含参数
                {
                    string[] recParameter = str.Split(',');
                    foreach (string str2 in recParameter)
                    {
                        // Each pair must contain '=' because array[1] is read without a length
                        // check; keys not listed below are ignored.
                        string[] array = str2.Split('=');
                        switch (array[0])
                        {
                            case "chal":
                                card.Channel = array[1];
                                break;
                            case "adr":
                                card.DeviceAddress = array[1];
                                break;
                            case "type":
                                card.DeviceType = array[1];
                                break;
                            case "cty":
                                // The colour type text is turned into its enum through the
                                // StringToEnum extension.
                                card.ColourType = array[1].StringToEnum();
                                break;
                        }
                    }
                }
            }
            // The reported address is compared with the device's numeric No as text. For example,
            // adr=5 matches the device on channel chal whose No is 5; if nothing matches, the
            // reply changes nothing.
            DeviceInfoModel deviceInfo =
                GlobalDataModel.DeviceInfoList.FirstOrDefault(f =>
                    f.Channel == card.Channel && f.No.ToString() == card.DeviceAddress);
            if (deviceInfo != null)
            {
                deviceInfo.Channel = card.Channel;
                deviceInfo.DeviceAddress = card.DeviceAddress;
                // The loop above never sets the card's EcgAddress, so this keeps the device's
                // current ECG address whenever the card's value is null.
                deviceInfo.EcgAddress = card.EcgAddress ?? deviceInfo.EcgAddress;
                deviceInfo.DeviceType = card.DeviceType;
                deviceInfo.ColourType = card.ColourType;
            }
        }

        /// <summary>
        /// 监控-接收-接收设备配置详情信息（解析接收的数据）
        /// </summary>
        public void ReceiveDeviceDetail(string receive)
        {
            // Splits on ';' and ',' directly rather than through SplitHelper. The same comma rule
            // as ReceiveDeviceList applies, so single-pair segments are skipped.
            string[] recList = receive.Split(';');
            // The reply is parsed into a new model, so keys absent from the reply keep the model's
            // default values.
            DeviceInfoModel deviceInfo = new DeviceInfoModel();
            foreach (string str in recList)  // 分析接收字符串
            {
                if (str.Contains(",")) //含参数
                {
                    string[] recParameter = str.Split(',');
                    foreach (string str2 in recParameter)
                    {
                        string[] array = str2.Split('=');
                        switch (array[0])
                        {
                            case "chal":
                                deviceInfo.Channel = array[1];
                                break;
                            case "adr":
                                deviceInfo.DeviceAddress = array[1];
                                break;
                            case "bt":
                                deviceInfo.PowerOnBrightness = array[1];
                                break;
                            case "mpbt":
                                // Integer division by 1000 drops the remainder: mpbt=12500 becomes
                                // "12" and mpbt=999 becomes "0". An empty value is kept as it is;
                                // any other non-numeric value makes int.Parse throw.
                                deviceInfo.MinPhysicalBrightness = string.IsNullOrEmpty(array[1]) ? array[1] : (int.Parse(array[1]) / 1000).ToString();
                                break;
                            case "ofbt":
                                deviceInfo.PowerOffBrightness = array[1];
                                break;
                            case "gt":
                                deviceInfo.FadeTime = array[1];
                                break;
                            case "cft":
                                deviceInfo.ReadType = array[1];
                                break;
                            case "maxbt":
                                deviceInfo.MaxBrightness = array[1];
                                break;
                            case "minbt":
                                deviceInfo.MinBrightness = array[1];
                                break;
                            case "ofc":
                                // Colour values are converted with ColourViewFormat before they
                                // are stored; opc uses the same conversion.
                                deviceInfo.OfflineColour = array[1].ColourViewFormat();
                                break;
                            case "type":
                                deviceInfo.DeviceType = array[1];
                                break;
                            case "cty":
                                deviceInfo.ColourType = array[1].StringToEnum();
                                break;
                            case "enb":
                                deviceInfo.Enable = array[1];
                                break;
                            case "opc":
                                deviceInfo.OpenColour = array[1].ColourViewFormat();
                                break;
                            case "opct":
                                deviceInfo.OpenColourTemperature = array[1];
                                break;
                            case "minct":
                                deviceInfo.MinColourTemperature = array[1];
                                break;
                            case "maxct":
                                deviceInfo.MaxColourTemperature = array[1];
                                break;
                            case "ofct":
                                deviceInfo.OfflineColourTemperature = array[1];
                                break;
                            case "maxpct":
                                deviceInfo.MaxPhyColourTemperature = array[1];
                                break;
                            case "minpct":
                                deviceInfo.MinPhyColourTemperature = array[1];
                                break;
                            case "cur":
                                // Because TryParse is used, a non-numeric or empty curve leaves
                                // DimmingCurve at the model's default instead of throwing.
                                if (int.TryParse(array[1], out int value))
                                    deviceInfo.DimmingCurve = value;
                                break;
                        }
                    }
                }
            }
            // Subscribers get the object returned by DeviceInfoListChange rather than the parsed
            // model, so that helper decides what the view receives.
            DeviceInfoModel newDeviceInfo = CommonMethod.DeviceInfoListChange(deviceInfo);
            if (delegateDeviceConfig != null)
            {
                delegateDeviceConfig(newDeviceInfo);
            }
            
        }

        /// <summary>
        /// 监控-接收-读取设备状态信息（解析接收的数据）
        /// </summary>
        public void ReceiveDeviceStatus(string receive)
        {
            // These locals live outside the frame loop, so a frame that omits a key reuses the
            // previous frame's value. fail starts at "0", so a reply without it casts to enum
            // value 0.
            string chal = "";
            string adr = "";
            string fail = "0";
            string swh = "";
            string bt = "";
            string rgb = "";
            string ct = "";
            // Only frames for which ParameterContains is true are read; other frames are skipped.
            foreach (string str in SplitHelper.DataFrameSplit(receive))
            {
                string[] recParameter = SplitHelper.ParameterSplit(str);
                if (SplitHelper.ParameterContains(str))
                {
                    foreach (string str2 in recParameter)
                    {
                        string[] arrayPara = SplitHelper.KeyValueSplit(str2);
                        switch (arrayPara[0])
                        {
                            case "chal":
                                chal = arrayPara[1];
                                break;
                            case "adr":
                                adr = arrayPara[1];
                                break;
                            case "fail":
                                fail = arrayPara[1];
                                break;
                            case "swh":
                                swh = arrayPara[1];
                                break;
                            case "bt":
                                bt = arrayPara[1];
                                break;
                            // All three colour encodings go into the same field, so CurrentColour
                            // holds whichever one the gateway sent, with no marker for which
                            // format it is.
                            case "rgb":
                            case "rgbw":
                            case "xy":
                                rgb = arrayPara[1];
                                break;
                            case "ct":
                                ct = arrayPara[1];
                                break;
                        }
                    }

                    // The ChannelValue test does not involve f, so when the reply's channel is not
                    // the selected one, no device matches and the frame is skipped. Here the
                    // address is compared with the DeviceAddress text, not with No.
                    var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f =>
                        GlobalDataViewModel.Instance.ChannelValue == chal && f.Channel == chal && f.DeviceAddress == adr);
                    if (device == null)
                        continue;
                    device.Channel = chal;
                    device.DeviceStatus = swh; // 亮灭状态
                    device.CurrentBrightness = bt; // 亮度
                    device.CurrentColourTemperature = ct; // 色温
                    device.CurrentColour = rgb; // R-G-B+Wx-y-Brightness
                    // fail must be an integer string or int.Parse throws. The number is cast
                    // directly to DeviceStatusEnum.
                    device.DeviceFaultStatus = (DeviceStatusEnum)int.Parse(fail);
                    // Called after all fields are set, so the card refreshes from the new values.
                    device.ViewCardStatus();
                    // Raised once per matched frame, always with the full reply. A reply that
                    // updates three devices therefore notifies subscribers three times with the
                    // same text.
                    if (delegateDeviceDiagnosis != null)
                    {
                        delegateDeviceDiagnosis(receive);
                    }
                }
            }
        }

        /// <summary>
        /// ETS数据库-接收ETC数据库连接请求响应（解析接收的数据）
        /// </summary>
        public void ReceiveEtsDataBaseStatus(string receive)
        {
            // Every frame containing "ack" overwrites EtsStatus, so when there are several such
            // frames the last one decides the result.
            foreach (string str in SplitHelper.DataFrameSplit(receive))
            {
                if (str.Contains("ack")) //含参数
                {
                    // Regex.Split on "ack=" puts the text after the marker in element 1. A frame
                    // that contains "ack" but not "ack=" yields one element and falls to the
                    // failure branch.
                    string[] recParameter = Regex.Split(str, "ack=");
                    // Only the value 1 counts as success; any other integer fails. The text after
                    // "ack=" must parse as an integer or int.Parse throws.
                    if (recParameter.Length > 1 && int.Parse(recParameter[1]) == 1)
                    {
                        GlobalDataViewModel.Instance.EtsStatus = ReceiveAckEnum.Success;
                    }
                    else
                    {
                        // Status is set to Fail before the localized error box is shown.
                        GlobalDataViewModel.Instance.EtsStatus = ReceiveAckEnum.Fail;
                        MessageBoxHelper.Error(LangHelper.Lang("lang2024042004"));
                    }
                }
            }
        }

        /// <summary>
        /// ETS数据库-接收ECG类型信息（解析接收的数据）  CH17类型
        /// </summary>
        public void ReceiveEtsDatabaseEcgType(string receive)
        {
            // Each frame carries one ECG record and gets its own model, so values do not carry
            // over between frames.
            foreach (string str in SplitHelper.DataFrameSplit(receive))
            {
                EtsEcgModel ets = new EtsEcgModel();
                string[] recParameter = SplitHelper.ParameterSplit(str);
                if (SplitHelper.ParameterContains(str))
                {
                    foreach (string str2 in recParameter)
                    {
                        string[] strPara = SplitHelper.KeyValueSplit(str2);
                        switch (strPara[0])
                        {
                            case "chal":
                                ets.Channel = strPara[1];
                                break;
                            case "ecg":
                                ets.Ecg = strPara[1];
                                break;
                            case "type":
                                ets.Type = strPara[1];
                                break;
                        }
                    }
                    // Upsert keyed on channel plus ECG number: an existing entry only has its Type
                    // replaced; otherwise the parsed model itself is added.
                    var ecgModel = GlobalDataModel.EtsEcgList.FirstOrDefault(f =>
                        f.Channel == ets.Channel && f.Ecg == ets.Ecg);
                    if (ecgModel != null)
                    {
                        ecgModel.Type = ets.Type;
                    }
                    else
                    {
                        GlobalDataModel.EtsEcgList.Add(ets);
                    }

                    // As in the status parser, a device is updated only when the reply's channel
                    // is the selected one. The ECG number is matched against the device's No.
                    var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f =>
                        GlobalDataViewModel.Instance.ChannelValue == ets.Channel && f.Channel == ets.Channel && f.No.ToString() == ets.Ecg);
                    if (device == null)
                        continue;
                    device.Channel = GlobalDataViewModel.Instance.ChannelValue;
                    device.EcgAddress = ets.Ecg;
                    // type must be an integer string; it is cast directly to DeviceTypeEnum.
                    device.EcgType = (DeviceTypeEnum)int.Parse(ets.Type);
                    // The display name is one-based while the ECG number is zero-based: ecg=0
                    // gives "ECG1" and ecg=15 gives "ECG16".
                    device.EcgName = "ECG" + (int.Parse(device.EcgAddress) + 1).ToString();
                    device.ViewCardStatus();
                }
            }
        }

        /// <summary>
        /// ETS数据库-接收Group类型信息（解析接收的数据） CH27类型
        /// </summary>
        public void ReceiveEtsDatabaseGroupType(string receive)
        {
            foreach (string str in SplitHelper.DataFrameSplit(receive))
            {
                // Each frame gets a fresh model, as in the ECG type parser.
                EtsGroupModel etsGroup = new EtsGroupModel();
                string[] recParameter = SplitHelper.ParameterSplit(str);
                if (SplitHelper.ParameterContains(str))
                {
                    foreach (string str2 in recParameter)
                    {
                        string[] strPara = SplitHelper.KeyValueSplit(str2);
                        switch (strPara[0])
                        {
                            case "chal":
                                etsGroup.Channel = strPara[1];
                                break;
                            case "gno":
                                etsGroup.GroupNo = strPara[1];
                                break;
                            case "type":
                                etsGroup.Type = strPara[1];
                                break;
                        }
                    }

                    // Matches on GroupNo alone, so entries with the same group number on other
                    // channels are removed too. The ToArray snapshot keeps the indexed array
                    // stable while items are removed from the list.
                    var groupModel = GlobalDataModel.EtsGroupList.Where(w => w.GroupNo == etsGroup.GroupNo).ToArray();
                    // The bound is counted on the snapshot array, so removals from the list do not
                    // shrink the loop.
                    for (int i = 0; i < groupModel.Count(); i++)
                    {
                        GlobalDataModel.EtsGroupList.Remove(groupModel.ToArray()[i]);
                    }

                    // After the removals the list holds exactly one entry for this group number,
                    // the one just parsed. For example, two old entries for gno=3 are replaced by
                    // one.
                    GlobalDataModel.EtsGroupList.Add(etsGroup);
                }
            }
        }

        /// <summary>
        /// 设备清单-接收设备清单信息（解析接收的数据）
        /// </summary>
        public void ReceiveDeviceConfigList(string receive)
        {
        }

        /// <summary>
        /// 驱动配置-接收地址冲突信息（解析接收的数据）
        /// </summary>
        public void ReceiveDeviceAddress(string receive)
        {
            // Conflict replies use "adrs" for the address list and "eadrs" for the conflicting ECG
            // numbers joined by '|'.
            string[] recList = SplitHelper.DataFrameSplit(receive);
            string addr = "";
            string strEcg = null;
            string chal = "";
            // Each reply replaces the previous collection, so earlier conflicts are discarded. A
            // subscriber still holding the old collection does not see later entries.
            GlobalDataModel.DeviceClashAddress = new ObservableCollection<EtsEcgModel>();
            foreach (string str in recList)  // 分析接收字符串
            {
                if (str.Contains(",")) // 控件参数
                {
                    string[] recParameter = str.Split(',');
                    foreach (string str2 in recParameter)
                    {
                        string[] array = str2.Split('=');
                        switch (array[0])
                        {
                            case "chal":
                                chal = array[1];
                                break;
                            case "adrs":
                                addr = array[1];
                                break;
                            case "eadrs":
                                // An empty eadrs is turned into "|", which later means "no
                                // conflicts". If the key is missing, strEcg stays null, which
                                // neither adds conflicts nor triggers the follow-up queries.
                                strEcg = string.IsNullOrEmpty(array[1]) ? "|" : array[1];
                                break;
                        }
                    }
                }
            }

            // Each listed address enables the device on the selected channel whose No equals it
            // and stores the address on it; empty items from the split are skipped.
            string[] strs = SplitHelper.ArraySplit(addr);
            for (int i = 0; i < strs.Length; i++)
            {
                string item = strs[i];
                if (string.IsNullOrEmpty(item))
                    continue;
                DeviceInfoModel model = GlobalDataModel.DeviceInfoList.FirstOrDefault(f =>
                    f.Channel == GlobalDataViewModel.Instance.ChannelValue && f.No.ToString() == item);
                if (model != null)
                {
                    model.IsEnabled = true;
                    model.DeviceAddress = item;
                }

                var eModel = GlobalDataModel.DeviceClashAddress.FirstOrDefault(f => f.Ecg == item);
                if (eModel != null)
                {
                    eModel.Channel = chal;
                }
            }

            // 处理 ECG 地址冲突
            if (!string.IsNullOrEmpty(strEcg))
            {
                // Splitting "2|5" on '|' adds two conflict entries, Ecg "2" and "5", both on the
                // reply's channel. The marker "|" splits into empty strings only and adds nothing.
                foreach (string str in strEcg.Split('|'))
                {
                    if (string.IsNullOrEmpty(str))
                        continue;
                    EtsEcgModel etsEcgModel = new EtsEcgModel();
                    etsEcgModel.Ecg = str;
                    etsEcgModel.Channel = chal;
                    GlobalDataModel.DeviceClashAddress.Add(etsEcgModel);
                }
            }

            // Subscribers are notified only when there is at least one conflict.
            if (delegateDeviceClashAddress != null && GlobalDataModel.DeviceClashAddress.Count > 0)
            {
                delegateDeviceClashAddress(GlobalDataModel.DeviceClashAddress);
            }

            // An exact match on the marker: only a reply whose eadrs was empty leads to type and
            // status queries for every device that has an address. A conflict list never triggers
            // these queries.
            if ("|" == strEcg)
            {
                // ToList iterates over a snapshot, so changes to DeviceInfoList while the sends
                // run do not affect this loop.
                foreach (var device in GlobalDataModel.DeviceInfoList.ToList())
                {
                    if (!string.IsNullOrEmpty(device.DeviceAddress))
                    {
                        sendDeviceManage.DeviceType(chal, device.DeviceAddress);
                        // Both queries use the channel from the reply, not each device's own
                        // Channel field.
                        sendDeviceManage.DeviceStatus(chal, device.DeviceAddress, 3);
                    }
                }
            }
        }

        /// <summary>
        /// 驱动配置-读取设备类型信息（解析接收的数据）
        /// </summary>
        public void ReceiveDeviceType(string receive)
        {
            // These locals persist across frames, so a frame that omits a key reuses the previous
            // frame's value. In particular, type can carry the rewritten LAM value into the next
            // frame.
            string[] recList = SplitHelper.DataFrameSplit(receive);
            string chal = "";
            string cty = "";
            string type = "";
            string adr = "";
            foreach (string str in recList)
            {
                if (SplitHelper.ParameterContains(str))
                {
                    string[] parameters = SplitHelper.ParameterSplit(str);
                    foreach (string item in parameters)
                    {
                        string[] arrayPara = SplitHelper.KeyValueSplit(item);
                        switch (arrayPara[0])
                        {
                            case "chal":
                                chal = arrayPara[1];
                                break;
                            case "cty":
                                cty = arrayPara[1];
                                break;
                            case "type":
                                type = arrayPara[1];
                                break;
                            case "adr":
                                adr = arrayPara[1];
                                break;
                        }
                    }

                    // Unlike the status parser, this lookup does not check the selected channel;
                    // it matches the reply's channel and compares adr with No.
                    DeviceInfoModel model = GlobalDataModel.DeviceInfoList.FirstOrDefault(f =>
                        f.Channel == chal && f.No.ToString() == adr);
                    if (model != null)
                    {
                        model.IsEnabled = true;
                        model.DeviceAddress = adr;
                        // cty is converted to the colour type enum through the StringToEnum
                        // extension.
                        model.ColourType = EnumExtensions.StringToEnum(cty);
                        // Only types "8" and "6" are kept. Any other value, including an empty
                        // one, is stored as the LAM enum's text and the card gets the generic
                        // Other image; for example, type=4 is stored as LAM.
                        if (type != "8" && type != "6")
                        {
                            type = DeviceTypeEnum.LAM.IntToString();
                            model.Image = "/DaliGatewayConfiguration;component/Images/Other.png"; // 区分卡片不同类型   
                        }

                        model.DeviceType = type;
                        model.ViewCardStatus(); // 控制面板里
                    }

                    // The conflict entry for this address receives the colour type string cty, not
                    // the device type.
                    var eModel = GlobalDataModel.DeviceClashAddress.FirstOrDefault(f => f.Channel == chal && f.Ecg == adr);
                    if (eModel != null)
                    {
                        eModel.Type = cty;
                    }
                }
            }
        }

        /// <summary>
        /// 系统配置-接收ECG地址映射额关系信息（解析接收的数据）
        /// </summary>
        public void ReceiveEcgAddressMap(string receive)
        {
            // 废弃
        }

        /// <summary>
        /// 系统配置-接收读取ECG地址映射的关系信息（解析接收的数据）
        /// </summary>
        public void ReceiveGetEcgAddressMap(string receive)
        {
            // Unlike most of the parsers above, this loop reads every frame without a
            // ParameterContains check; the last chal and nos seen win.
            string chal = "";
            string[] recList = SplitHelper.DataFrameSplit(receive);
            string nos = "";
            foreach (string str in recList)
            {
                string[] recParameter = SplitHelper.ParameterSplit(str);
                foreach (string str2 in recParameter)
                {
                    string[] array = SplitHelper.KeyValueSplit(str2);
                    switch (array[0])
                    {
                        case "chal":
                            chal = array[1];
                            break;
                        case "nos":
                            nos = array[1];
                            break;
                    }
                }
            }

            // An empty or missing nos leaves every device unchanged.
            if (!string.IsNullOrEmpty(nos))
            {
                string[] ecgNos = SplitHelper.ArraySplit(nos);
                // Runs once per ECG slot up to DcaConfiguration.EcgNumber, so the split list must
                // hold at least EcgNumber + 1 items or the indexing throws.
                for (int i = 0; i < DcaConfiguration.EcgNumber; i++)
                {
                    // Element 0 of the split list is skipped: slot i reads element i + 1. For
                    // example, when element 1 is "4", the device with No 0 is mapped to ECG 4.
                    string no = ecgNos[i + 1];
                    // No is compared as a number here, with the loop index standing for the device
                    // number.
                    var model = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.No == i);
                    var ecgModel = GlobalDataModel.EtsEcgList.FirstOrDefault(f =>
                        f.Channel == chal && f.Ecg == no);
                    if (model != null && ecgModel != null)
                    {
                        model.EcgAddress = no;
                        // The zero-based ECG number is shown one-based, so "4" becomes "ECG5"; no
                        // must be an integer string.
                        model.EcgName = "ECG" + (int.Parse(no) + 1).ToString(); // 替换ECG名字
                        model.EcgType = EnumExtensions.StringToEnum(ecgModel.Type);
                        model.ViewCardStatus();
                    }

                    // A device whose mapped ECG is not in EtsEcgList is shown as unmapped, with
                    // "ECG--" and type Nothing. Its EcgAddress is left as it was.
                    if (model != null && ecgModel == null)
                    {
                        model.EcgName = "ECG--"; // 替换ECG名字
                        model.EcgType = DeviceTypeEnum.Nothing;
                        model.ViewCardStatus();
                    }
                }
            }
        }
        
        /// <summary>
        /// 搜索-回读当前ECG地址信息（解析接收的数据）
        /// </summary>
        public void ReceiveAskEcgOpenDcaConfig(string receive)
        {
            // Reads every frame; chal and flg keep the last values seen.
            string[] recList = SplitHelper.DataFrameSplit(receive);
            string chal = "";
            string flg = "";
            foreach (string str in recList)
            {
                string[] recParameter = SplitHelper.ParameterSplit(str);
                foreach (string str2 in recParameter)
                {
                    string[] array = SplitHelper.KeyValueSplit(str2);
                    switch (array[0])
                    {
                        case "chal":
                            chal = array[1];
                            break;
                        case "flg":
                            flg = array[1];
                            break;
                    }
                }
            }
            // Flag i of the split list belongs to ECG address i - 1, and element 0 is not read.
            // For example, elements [x, "1", "0"] set address 0 to true and address 1 to false.
            string[] flgs = SplitHelper.ArraySplit(flg);
            // The loop runs up to flgs.Length inclusive. The i < flgs.Length guard below makes
            // that last pass a lookup only, without reading past the end.
            for (int i = 1; i < flgs.Length+1; i++)
            {
                var model = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.EcgAddress == (i-1).ToString());
                if (model != null && i < flgs.Length)
                {
                    // Any value other than "1", including an empty one, sets the flag to false.
                    model.IsEcgOpenDcaConfig = flgs[i] == "1"; // 服务端处理地址时，是0基

                }
            }
            
        }
        
        /// <summary>
        /// 高级定制接收-接收灯具调光曲线信息（解析接收的数据）
        /// </summary>
        public void ReceiveAskDimmingCurve(string receive)
        {
            // chal, adr and cur keep the last values seen across all frames.
            string[] recList = SplitHelper.DataFrameSplit(receive);
            string chal = "";
            string adr = "";
            string cur = "";
            foreach (string str in recList)
            {
                string[] recParameter = SplitHelper.ParameterSplit(str);
                foreach (string str2 in recParameter)
                {
                    string[] array = SplitHelper.KeyValueSplit(str2);
                    switch (array[0])
                    {
                        case "chal":
                            chal = array[1];
                            break;
                        case "adr":
                            adr = array[1];
                            break;
                        case "cur":
                            cur = array[1];
                            break;
                    }
                }
            }
            
            // Only the curve text is forwarded. Nothing is raised when no subscriber is set or the
            // reply carries no curve.
            if (delegateDeviceDimmingCurve != null && !string.IsNullOrEmpty(cur))
            {
                delegateDeviceDimmingCurve(cur);
            }
        }
        #endregion
    }
}
