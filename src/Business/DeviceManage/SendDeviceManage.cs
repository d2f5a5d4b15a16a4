/*
 * Builds text frames for a gateway's device-management functions, plus the group and scene writes
 * tied to one device, and queues them. Each frame-building method gets a session id and writes a
 * header "sid;cmd=..;fun=..;pst=0;". Comma-separated properties and a closing ';' follow. The text
 * is wrapped as '#' + text + checksum + '*', where Crc8Helper.ComputeChecksum computes the
 * checksum over the text's ASCII bytes. The frame then goes to
 * KnxComm.SendMessage.EnqueueSendQueue together with the same sid and the cmd and fun codes.
 * Reading or writing a whole device fans out into a device frame, a group call and one frame per
 * scene. Besides queueing, AddressCardChange and SetDeviceConfig may show a message box, and
 * AddressCardChange also edits a card in the shared GlobalDataModel.DeviceInfoList.
 */
using DaliGatewayConfiguration.Business.GroupManage;
using DaliGatewayConfiguration.Business.SceneManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.KnxComm;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System.Linq;
using System.Text;

namespace DaliGatewayConfiguration.Business.DeviceManage
{
    /// <summary>
    /// Holds no state of its own besides the two helpers created in the constructor.
    /// </summary>
    public class SendDeviceManage : ISendDeviceManage
    {
        /// <summary>
        /// Helpers that emit the group and scene parts of a device; they are set once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly ISendGroupManage sendGroupManage;
        private readonly ISendSceneManage sendSceneManage;
        /// <summary>
        /// Each instance builds its own concrete group and scene senders rather than receiving them
        /// from outside.
        /// </summary>
        public SendDeviceManage()
        {
            sendGroupManage = new SendGroupManage();
            sendSceneManage = new SendSceneManage();
        }
        /// <summary>
        /// Read device config info
        /// </summary>
        /// <param name="adr">Equipment address</param>
        public void ReadDeviceConfigInfo(string chl, string adr, string type, string colourType)
        {
            // The device frame goes first, with cft=1 (current configuration per DeviceConfig's
            // notes); type and colourType pass straight through.
            var sid = GlobalDataModel.GetSessionId;
            DeviceConfig(sid, chl, adr, "1", type, colourType);

            // GetSessionId is read again before every frame rather than reusing the previous
            // value.
            sid = GlobalDataModel.GetSessionId;
            sendGroupManage.ReadDeviceConfigInfo(sid, chl, adr, "1");

            // One scene read per index, with scsno running from 0 to DcaConfiguration.SceneNumber
            // - 1 as a decimal string; a SceneNumber of 0 or less sends no scene reads.
            for (int i = 0; i < DcaConfiguration.SceneNumber; i++)
            {
                sid = GlobalDataModel.GetSessionId;
                sendSceneManage.DeviceSceneConfig(sid, chl, adr, "1", type, colourType, i.ToString());
            }
        }

        /// <summary>
        /// Ets状态
        /// </summary>
        public void EtsDataBaseStatus()
        {
            // Header only: this request carries no properties after pst=0.
            int sid = GlobalDataModel.GetSessionId;
            //fun=8 获取ets send data
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.EtsStatus};pst=0;";
            // Example: sid 7 gives data "7;cmd=2;fun=8;pst=0;" and the frame
            // "#7;cmd=2;fun=8;pst=0;" + checksum + "*"; the checksum covers only the data text,
            // not '#' or '*', and every other sender here wraps its frame the same way.
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // The sid, cmd and fun passed to the queue match those inside the frame; the last
            // argument fills the slot that DeviceStatus fills with its timeOut, here 0.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.EtsStatus, 0);
        }
        /// <summary>
        /// 查询所有设备信息列表
        /// </summary>
        /// <param name="adr">查询指定地址,“ff”查询所有（最大255）</param>
        /// <param name="type">查询指定设备类型,999查询所有类型</param>
        public void DeviceList(string chal, string type)
        {
            int sid = GlobalDataModel.GetSessionId;
            //fun=2 查询设备
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.AskDeviceList};pst=0;chal={chal},type={type};";
            // Example: DeviceList("1", "999") with sid 12 gives
            // "12;cmd=2;fun=2;pst=0;chal=1,type=999;", where 999 asks for all types per the
            // interface notes.
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // Queued with 300 in the last slot, the largest value in this class, shared with
            // InitDeviceAddress.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.AskDeviceList, 300);
        }
        /// <summary>
        /// 查询某路的地址极限
        /// </summary>
        /// <param name="chal"></param>
        public void DeviceAddress(string chal)
        {
            int sid = GlobalDataModel.GetSessionId;
            //fun=12 查询DCA的DALI地址
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.DeviceAddress};pst=0;chal={chal};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // Only the channel is sent, and the frame is queued with 60 in the last slot.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.DeviceAddress, 60);
        }
        /// <summary>
        /// 查询灯类型
        /// </summary>
        public void DeviceType(string chal, string adr)
        {
            int sid = GlobalDataModel.GetSessionId;
            //fun=13 查询灯类型
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.DeviceType};pst=0;chal={chal},adr={adr};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // The last queue argument is omitted here, as it is for every setter and for most of
            // the smaller queries below.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.DeviceType);
        }
        /// <summary>
        /// 查询设备详情
        /// </summary>
        /// <param name="adr">设设备地址</param>
        /// <param name="type">默认999，查询当前地址的设备，0其他类型设备,1发光二极管设备，10 3通道遥控器 11 2通道遥控器（无预留通道） 12 2通道遥控器（有预留通道） 13 1通道遥控器</param>
        /// <returns></returns>
        public void DeviceConfig(int sid, string chal, string adr, string cft, string type, string colourType)
        {
            //cft=1 读取当前配置，2 读取默认值
            //type=999 只可以获取DCA的设备，type确定返回字段 0其他，1发光二极管，10 3通道，11两通道（无备用），12两通道（有备用），13单通道
            //colourType设备类型是发光二极管时，确定发光二极管类型，99读取发光二极管类型
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.AskDeviceConfig};pst=0;chal={chal},adr={adr},cft={cft},type={type},cty={colourType};";
            // Unlike the other senders, this one takes sid from the caller, so
            // ReadDeviceConfigInfo can read it just before the call; the five values go in
            // unescaped, e.g. "chal=1,adr=5,cft=1,type=999,cty=99".
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // Queued with 20 in the last slot.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.AskDeviceConfig, 20);
        }
        /// <summary>
        ///  设备地址分配
        /// </summary>
        public void DeviceAddressAllot(string chal, string nadr, string oadr)
        {
            // The move is sent exactly as given; the check that nadr is free is done in
            // AddressCardChange.
            int sid = GlobalDataModel.GetSessionId;
            //fun=1分配设备地址 pst=2随机数 nadr=新的 oadr=旧的
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.AddressAllot};pst=0;chal={chal},nadr={nadr},oadr={oadr};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.AddressAllot);
        }
        /// <summary>
        /// 更换地址卡
        /// </summary>
        /// <param name="chal"></param>
        /// <param name="nadr"></param>
        /// <param name="oadr"></param>
        /// <returns></returns>
        public string AddressCardChange(string chal, string nadr, string oadr)
        {
            // Equal addresses mean no change: no frame is sent and oadr is returned as is.
            if (oadr != nadr)
            {
                // The new address is compared with each card's DeviceAddress, and a card that
                // already holds it stops the change.
                var model = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.DeviceAddress == nadr);
                if (model != null)
                {
                    // Warns and returns an empty string with nothing sent, so callers must read ""
                    // as a refused change.
                    MessageBoxHelper.Warn(LangHelper.Lang("lang2024070201"));
                    return "";
                }
                // The allot frame is only queued here; the old card below is cleared at once,
                // without waiting for any reply.
                DeviceAddressAllot(chal, nadr, oadr);
                // The old card is found by comparing its No field, as a string, with oadr, not by
                // its DeviceAddress, so oadr must be the card number.
                model = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.No.ToString() == oadr);

                // Blanks the card's address, type, colour and address colour, resets its status to
                // "0", and then ViewCardStatus redraws it; e.g. oadr "3" and nadr "7" with no card
                // on 7 sends the allot, blanks card No 3 and returns "7".
                model.DeviceAddress = "";
                model.DeviceType = "";
                model.ColourType = DeviceTypeEnum.Nothing;
                model.DeviceAddressColor = "";
                model.DeviceStatus = "0"; //DeviceStatusEnum.Normal
                model.ViewCardStatus();
                return nadr;
            }
            return oadr;
        }
        /// <summary>
        /// 设备控制
        /// </summary>
        public void DeviceControl(string chal, string adr, string type, string cmdtype, string val)
        {
            // cmdtype becomes the property key itself, so cmdtype "bt" with val "100" ends the
            // data with ",type=<type>,bt=100;".
            int sid = GlobalDataModel.GetSessionId;

            //pq=1 开关控制，bt=255 亮度控制0~200
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.DeviceControl};pst=0;chal={chal},adr={adr},type={type},{cmdtype}={val};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.DeviceControl);
        }
        /// <summary>
        /// 设置设备配置
        /// </summary>
        public void SetDeviceConfig(DeviceInfoModel model, bool isAll = false)
        {
            // A device without an address sends nothing at all, not even its groups and scenes.
            if (string.IsNullOrEmpty(model.DeviceAddress)) return;
            int sid = GlobalDataModel.GetSessionId;
            // The power-on and offline colours are converted by CommonMethod.ColourParameter
            // before they go into opc and ofc.
            string powerOnColor = CommonMethod.ColourParameter(model.OpenColour);
            string powerOffColor = CommonMethod.ColourParameter(model.OfflineColour);
            string prop = $"chal={model.Channel},adr={model.DeviceAddress},no={model.EcgAddress},enb={model.Enable},type={model.DeviceType},cty={EnumExtensions.IntToString(model.ColourType)},bt={model.PowerOnBrightness},gt={model.FadeTime},maxbt={model.MaxBrightness},minbt={model.MinBrightness},ofbt={model.PowerOffBrightness},mpbt={model.MinPhysicalBrightness},opc={powerOnColor},ofc={powerOffColor},opct={model.OpenColourTemperature},ofct={model.OfflineColourTemperature},maxct={model.MaxColourTemperature},minct={model.MinColourTemperature},maxpct={model.MaxPhyColourTemperature},minpct={model.MinPhyColourTemperature},cur={model.DimmingCurve}";
            //fun=4
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.DeviceConfig};pst=0;{prop};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // The device frame is queued only when model.IsEcgOpenDcaConfig is true or isAll is
            // set; otherwise an info message is shown in its place.
            if (model.IsEcgOpenDcaConfig || isAll)
            {
                KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.DeviceConfig);
            }
            else
            {
                MessageBoxHelper.Info(LangHelper.Lang("lang2024103001"));
            }
            // Groups and scenes are written whether or not the device frame above was queued.
            sendGroupManage.DeviceGroupConfig(model.Channel, model.DeviceAddress, model.EcgAddress, model.Groups);
            // One scene frame per entry in model.Scenes, each under its own sid; an empty list
            // sends none.
            foreach (var item in model.Scenes)
            {
                prop = $"scsno={item.No},chal={model.Channel},nub={model.EcgAddress},adr={model.DeviceAddress},type={model.DeviceType},cty={EnumExtensions.IntToString(model.ColourType)},enb={item.IsEnabled},bt={item.Brightness}";
                // Each scene's properties repeat the channel, the addresses, type and colour type,
                // and then gain a colour field chosen by ColourType.
                switch (model.ColourType)
                {
                    // Linear brightness devices carry brightness only.
                    case DeviceTypeEnum.LAM:
                        break;
                    // Colour temperature devices add ct.
                    case DeviceTypeEnum.CTEM:
                        prop += ",ct=" + item.ColourTemperature;
                        break;
                    case DeviceTypeEnum.RGB:
                        // RGB adds a list that starts with a pipe, e.g. R 255, G 0, B 10 gives
                        // ",rgb=|255|0|10".
                        prop += ",rgb=|" + item.ColourR + "|" + item.ColourG + "|" + item.ColourB;
                        break;
                    // RGBWA and RGBWAF share the RGBW format, and all three send only the four
                    // values R, G, B and W.
                    case DeviceTypeEnum.RGBW:
                    case DeviceTypeEnum.RGBWA:
                    case DeviceTypeEnum.RGBWAF:
                        prop += ",rgbw=|" + item.ColourR + "|" + item.ColourG + "|" + item.ColourB + "|" + item.ColourW;
                        break;
                    case DeviceTypeEnum.XY:

                        // If either coordinate is empty, the empty pair ",xy=||" is sent; the next
                        // test is the exact opposite, so exactly one of the two branches runs.
                        if (string.IsNullOrEmpty(item.ColourX) || string.IsNullOrEmpty(item.ColourY))
                        {
                            prop += ",xy=||";
                        }
                        if (!string.IsNullOrEmpty(item.ColourX) && !string.IsNullOrEmpty(item.ColourY))
                        {
                            // Each coordinate is parsed as a double, multiplied by
                            // DcaConfiguration.XyConvertValue and cast to int, which drops any
                            // fraction toward zero.
                            prop += string.Format(",xy=|{0}|{1}", (int)(double.Parse(item.ColourX) * DcaConfiguration.XyConvertValue), (int)(double.Parse(item.ColourY) * DcaConfiguration.XyConvertValue));
                        }
                        break;
                    // RELAY, EMLIG, Nothing and any other type add no colour field.
                    default:
                        break;
                }
                // Scene frames use cmd=5 (SceneManage) and fun=2 (DeviceSceneConfig) instead of
                // the device-management codes.
                sid = GlobalDataModel.GetSessionId;
                dataMsg = $"{sid};cmd={(int)CmdEnum.SceneManage};fun={(int)SceneManageFunEnum.DeviceSceneConfig};pst=0;{prop};";
                sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
                KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.SceneManage, (int)SceneManageFunEnum.DeviceSceneConfig);
            }
        }
        /// <summary>
        ///  初始化设备地址
        /// </summary>
        /// <param name="channel">通道</param>
        public void InitDeviceAddress(string chal, string type)
        {
            int sid = GlobalDataModel.GetSessionId;
            //fun=7 初始化DALI地址
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.InitAddress};pst=0;chal={chal},type={type};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // Queued with 300 in the last slot, the same as DeviceList.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.InitAddress, 300);
        }
        /// <summary>
        ///  回读设备状况
        /// </summary>
        public void DeviceStatus(string chal, string adr, int timeOut = 3)
        {
            int sid = GlobalDataModel.GetSessionId;
            //fun=6 回读设备状况  pst 2
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.DeviceBack};pst=0;chal={chal},adr={adr};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            // The caller's timeOut, 3 by default, goes into the queue's last slot.
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.DeviceBack, timeOut);
        }
        /// <summary>
        /// 获取ets send data 灯类型
        /// </summary>
        public void EtsDatabaseEcgType()
        {
            // The channel is read from GlobalDataViewModel.Instance.ChannelValue at call time, not
            // taken as a parameter.
            int sid = GlobalDataModel.GetSessionId;
            //fun=9 获取ets send data 灯类型
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.EtsEcgType};pst=0;chal={GlobalDataViewModel.Instance.ChannelValue};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.EtsEcgType);
        }
        /// <summary>
        /// 获取ets send data 灯组
        /// </summary>
        public void EtsDatabaseGroupType()
        {
            // Same as EtsDatabaseEcgType, with the same channel source, but using the EtsGroupType
            // function code.
            int sid = GlobalDataModel.GetSessionId;
            //fun=10 获取ets send data 灯组
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.EtsGroupType};pst=0;chal={GlobalDataViewModel.Instance.ChannelValue};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.EtsGroupType);
        }
        /// <summary>
        /// Device address list config
        /// </summary>
        /// <param name="chal"></param>
        /// <param name="adrs"></param>
        public void DeviceAddressListConfig(string chal, string adrs)
        {
            int sid = GlobalDataModel.GetSessionId;
            // adrs is inserted verbatim, without escaping.
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.DeviceAddressListConfig};pst=0;chal={chal},adrs={adrs};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.DeviceAddressListConfig);
        }
        /// <summary>
        /// ECG address map
        /// </summary>
        public void EcgAddressMap(string chal, string nos)
        {
            // nos is inserted verbatim, as adrs is in DeviceAddressListConfig.
            int sid = GlobalDataModel.GetSessionId;
            //fun=14 设置EM地址映射
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.EcgAdrMap};pst=0;chal={chal},nos={nos};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.EcgAdrMap);
        }
        /// <summary>
        /// 获取EM地址映射
        /// </summary>
        public void GetEcgAddressMap(string chal)
        {
            int sid = GlobalDataModel.GetSessionId;
            //fun=15 获取EM地址映射
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.AskEcgAdrMap};pst=0;chal={chal};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.AskEcgAdrMap);
        }
        /// <summary>
        /// 是否读取实体菜单面板的配置
        /// </summary>
        /// <param name="chal"></param>
        public void AskEcgOpenDcaConfig(string chal)
        {
            int sid = GlobalDataModel.GetSessionId;
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.AskEcgIsOpenConfig};pst=0;chal={chal};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.AskEcgIsOpenConfig);
        }
        /// <summary>
        /// 获取调光曲线
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="type">999 获取所有类型的调光曲线,其他参考设备类型</param>
        public void AskDimmingCurve(string chal, string adr, string type)
        {
            // Per the notes, type 999 asks for every type's curve; all values pass through
            // unchanged.
            int sid = GlobalDataModel.GetSessionId;
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.AskDimmingCurve};pst=0;chal={chal},adr={adr},type={type};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.AskDimmingCurve);
        }
        /// <summary>
        /// 设置灯调试试曲线
        /// </summary>
        /// <param name="chal"></param>
        /// <param name="adr">255，设置所有设备调试曲线 </param>
        /// <param name="type">999 设置所有类型的调光曲线,其他参考设备类型 </param>
        /// <param name="cur">曲线类型</param>
        public void SetDimmingCurve(string chal, string adr, string type, string cur)
        {
            // Per the notes, adr 255 and type 999 target all devices and all types; cur is sent as
            // given.
            int sid = GlobalDataModel.GetSessionId;
            string dataMsg = $"{sid};cmd={(int)CmdEnum.DeviceManage};fun={(int)DeviceManageFunEnum.SetDimmingCurve};pst=0;chal={chal},adr={adr},type={type},cur={cur};";
            string sendMsg = $"#{dataMsg}{Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(dataMsg))}*";
            KnxComm.SendMessage.EnqueueSendQueue(sid, sendMsg, (int)CmdEnum.DeviceManage, (int)DeviceManageFunEnum.SetDimmingCurve);
        }
    }
}
