/*
 * Drives the gateway configuration main screen: it loads the language resource dictionary, opens
 * the device list, scene, diagnosis and upgrade pages in their frames, and toggles the gateway
 * connection. SetChannelType is registered as the ReceiveSystemManage channel-type delegate; it
 * turns a '|'-separated string into channel combo box entries and then requests voltage and ETS
 * database status for the selected channel. Changing the channel saves a copy of the shared
 * GlobalDataModel.DeviceInfoList as the data of the channel being left, then loads the diagnosis
 * figures and device data of the new channel back into the shared objects. Switching language
 * swaps the first merged resource dictionary and rebuilds the combo box labels.
 * GlobalDataViewModel.Instance.ChannelValue is the shared state that links these steps, so its
 * value at each point matters.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.KnxComm;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using DaliGatewayConfiguration.Business.SystemManage;
using DaliGatewayConfiguration.Models.ViewModel.DeviceManage;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// DcaAppMainControl.xaml 的交互逻辑
    /// </summary>
    public partial class DcaAppMainControl : UserControl
    {
        /// <summary>
        /// Sends system commands such as the channel type request, stop, and current voltage for a
        /// channel.
        /// </summary>
        private readonly ISendSystemManage sendSystemManage;
        /// <summary>
        /// Sends device commands; here it is only used to request the ETS database status after the
        /// channel list is set.
        /// </summary>
        private readonly ISendDeviceManage sendDeviceManage;
        DeviceGroupList deviceGroupList;//设备列表
        /// <summary>
        /// Kept as a field because a channel change reaches into its DiagnosisList,
        /// DiagnosisAllList, viewModels and viewModel to show that channel's figures.
        /// </summary>
        Diagnosis diagnosis;//诊断
        /// <summary>
        /// Kept so a channel change can call its SelectionChanged.
        /// </summary>
        Scene scene;//场景
        DeviceSensorList deviceSensorList;//防误关灯
        /// <summary>
        /// Sending and receiving start only once the control is loaded, after the constructor has
        /// registered the receive callback.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //发送数据
            SendMessage.StartSend();
            ReceiveMessage.StartReceive();
        }

        public DcaAppMainControl()
        {
            // Any failure here is only logged, so the steps after the failing one are skipped and
            // later fields may stay null.
            try
            {
                InitializeComponent();
                // Loads the language dictionary and publishes it to GlobalDataViewModel before the
                // disconnected status text is looked up on the next lines.
                this.ViewLanguage();
                GlobalDataViewModel.Instance.LoadingView = Visibility.Collapsed;
                GlobalDataViewModel.Instance.ConnectStatus = LangHelper.Lang("lang2024071501");
                // Assignment with = replaces any delegate already stored in this static field, so
                // only the most recently built control receives channel-type replies.
                ReceiveSystemManage.delegateChannelType = new ReceiveSystemManage.DelegateChannelType(this.SetChannelType);
                sendSystemManage = new SendSystemManage();
                sendDeviceManage = new SendDeviceManage();

                // Each page is built once and kept for the life of the control; the frames show
                // these same instances.
                deviceGroupList = new DeviceGroupList();
                deviceListFrame.Navigate(deviceGroupList);
                deviceSensorList = new DeviceSensorList();
                scene = new Scene();
                sceneFrame.Navigate(scene);
                diagnosis = new Diagnosis();
                diagnosisFrame.Navigate(diagnosis);
                upgradeFrame.Navigate(new Upgrade());

                // The bottom status bar is set as plain content rather than navigated like the
                // pages.
                bottomStatusControl.Content = new BottomStatusControl();
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("【全局异常】{0}", ex));
            }
        }
        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshConnection_Click(object sender, RoutedEventArgs e)
        {
            // Connect and disconnect share one button: the current IsConnected state decides which
            // action is taken.
            var connectionManagement = ConnectionManagement.Instance;
            if (connectionManagement != null && connectionManagement.IsConnected)
            {
                //断开连接
                connectionManagement.Disconnect();
            }
            else
            {
                // After connecting, the ETS status is set to success without waiting for a reply,
                // and the channel type is requested from the gateway.
                connectionManagement.Connect();
                GlobalDataViewModel.Instance.EtsStatus = ReceiveAckEnum.Success;
                // The channel type request is sent; SetChannelType is the handler registered for
                // channel-type strings.
                sendSystemManage.ChannelType();
            }
        }
        /// <summary>
        /// 重载入
        /// </summary>
        public void ViewLanguage()
        {
            // Replaces the language dictionary, which is assumed to sit at index 0 of
            // MergedDictionaries; the new one is added at the end, so with no other merged
            // dictionaries it lands back at index 0.
            if (this.Resources.Count > 0)
                this.Resources.MergedDictionaries.Remove(this.Resources.MergedDictionaries[0]);
            // LanguagePath is a format string whose placeholder takes the language code, e.g.
            // "zh_CN" or "en_US".
            string path = string.Format(DcaConfiguration.LanguagePath, DcaConfiguration.Language);
            ResourceDictionary res = new ResourceDictionary();
            res.Source = new Uri(path, UriKind.RelativeOrAbsolute);
            this.Resources.MergedDictionaries.Add(res);
            // Publishes the control's resources so other views can look up text in the current
            // language.
            GlobalDataViewModel.Instance.LanguageResources = this.Resources;
        }
        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty on the first selection, so the handler runs only when the user
            // changes from an earlier language, not when the combo box is first filled.
            if (e.RemovedItems.Count > 0)
            {
                ComboBoxItem cbi = (ComboBoxItem)e.AddedItems[0];
                string tag = cbi.Tag.ToString();
                // Tag "1" selects Chinese and "2" English; any other tag reloads the current
                // language unchanged.
                if (tag == "1")
                {
                    DcaConfiguration.Language = "zh_CN";
                }
                else if (tag == "2")
                {
                    DcaConfiguration.Language = "en_US";
                }
                this.Resources.MergedDictionaries.Remove(this.Resources.MergedDictionaries[0]);
                string path = string.Format(DcaConfiguration.LanguagePath, DcaConfiguration.Language);
                ResourceDictionary res = new ResourceDictionary();
                res.Source = new Uri(path, UriKind.RelativeOrAbsolute);
                this.Resources.MergedDictionaries.Add(res);
                GlobalDataViewModel.Instance.LanguageResources = this.Resources;

                // The connection status text is fetched again so it appears in the new language.
                if (ConnectionManagement.Instance.IsConnected)
                {
                    GlobalDataViewModel.Instance.ConnectStatus = LangHelper.Lang("lang2024071502");
                }
                else
                {
                    GlobalDataViewModel.Instance.ConnectStatus = LangHelper.Lang("lang2024071501");
                }
                // The channel combo box is rebuilt only to translate its labels; the item count
                // decides how many channels exist, and the previous selection is kept, with 0 when
                // nothing was selected.
                int cmbCount = ChannelComb.Items.Count;
                var cmbSelectValue = ChannelComb.SelectedValue == null ? 0 : ChannelComb.SelectedValue;
                string curValue = "|0";
                // Builds a string in the same form as the gateway reply used by SetChannelType: 2
                // items give "|0|1", which splits into "", "0", "1" (3 parts) and yields two
                // channels with values 0 and 1; any other count gives "|0", 2 parts, one channel
                // with value 0.
                if (cmbCount == 2)
                    curValue = "|0|1";
                string[] values = curValue.Split('|');
                Dictionary<string, int> ds = new Dictionary<string, int>();
                if (values.Length > 2)
                {
                    // The keys are the translated channel labels, so the two labels must differ or
                    // the dictionary initializer throws on a duplicate key.
                    ds = new Dictionary<string, int>
                    {
                        { LangHelper.Lang("lang2024010201"), int.Parse(values[1]) },
                        { LangHelper.Lang("lang2024010202"), int.Parse(values[2]) },
                    };
                }
                else
                {
                    ds = new Dictionary<string, int>
                    {
                        { LangHelper.Lang("lang2024010201"), int.Parse(values[1]) },
                    };
                }
                ChannelComb.ItemsSource = ds.ToList();
                ChannelComb.SelectedValue = cmbSelectValue;
                // Keeps the shared channel value in step with the restored selection; it becomes
                // null if nothing is selected.
                GlobalDataViewModel.Instance.ChannelValue = ChannelComb.SelectedValue?.ToString();
            }
        }
        /// <summary>
        /// 停止操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StopOperate_Click(object sender, RoutedEventArgs e)
        {
            this.sendSystemManage.StopOperate();
        }
        /// <summary>
        /// 设置频道
        /// </summary>
        /// <param name="value"></param>
        public void SetChannelType(string value)
        {
            // The reply can come from a background receive thread, so the combo box is updated on
            // the UI thread; Invoke blocks the caller until this finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Null or empty replies are ignored and leave the channel list as it was.
                if (string.IsNullOrEmpty(value)) return;
                // The first field is skipped; fields 1 and 2 hold the channel values. For example
                // "x|0|1" gives two channels 0 and 1, "x|0" gives one channel 0. A value without a
                // '|' field or with non-numeric fields throws from the indexing or int.Parse.
                string[] values = value.Split('|');

                Dictionary<string, int> ds = new Dictionary<string, int>();
                if (values.Length > 2)
                {
                    ds = new Dictionary<string, int>
                    {
                        { LangHelper.Lang("lang2024010201"), int.Parse(values[1]) },
                        { LangHelper.Lang("lang2024010202"), int.Parse(values[2]) },
                    };
                }
                else
                {
                    ds = new Dictionary<string, int>
                    {
                        { LangHelper.Lang("lang2024010201"), int.Parse(values[1]) },
                    };
                }
                ChannelComb.ItemsSource = ds.ToList();
                // Defaults the selection to channel 0 when nothing was selected, so a first reply
                // selects the first channel.
                ChannelComb.SelectedValue = ChannelComb.SelectedValue == null ? 0 : ChannelComb.SelectedValue;
                GlobalDataViewModel.Instance.ChannelValue = ChannelComb.SelectedValue?.ToString();
                // ChannelValue must be set before this point because the voltage request uses it;
                // "0" is the fallback when no channel is selected.
                var channelValue = GlobalDataViewModel.Instance.ChannelValue ?? "0";
                this.sendSystemManage.CurrentVoltag(channelValue);
                // The ETS database status is requested after the voltage request, once the channel
                // is known.
                sendDeviceManage.EtsDataBaseStatus();
            });
        }
        /// <summary>
        /// 切换频道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChannelComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ChannelValue still holds the channel being left here, so the current shared device
            // list is saved as that channel's data before the new value is read from the combo
            // box.
            if (GlobalDataViewModel.Instance.ChannelValue == "0")
            {
                // Serializing and deserializing gives independent copies, so later edits to
                // DeviceInfoList objects do not change the saved channel data.
                JavaScriptSerializer js = new JavaScriptSerializer();
                //序列化设备列表        
                string jsonStr = js.Serialize(GlobalDataModel.DeviceInfoList);
                //从序列化后的字符串反序列化成对象       
                var channelDeviceInfos = js.Deserialize<List<DeviceInfoModel>>(jsonStr);
                GlobalDataModel.ChannelADeviceInfoList = new System.Collections.Concurrent.ConcurrentBag<DeviceInfoModel>(channelDeviceInfos);
            }
            if (GlobalDataViewModel.Instance.ChannelValue == "1")
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                //序列化设备列表        
                string jsonStr = js.Serialize(GlobalDataModel.DeviceInfoList);
                //从序列化后的字符串反序列化成对象       
                var channelDeviceInfos = js.Deserialize<List<DeviceInfoModel>>(jsonStr);
                GlobalDataModel.ChannelBDeviceInfoList = new System.Collections.Concurrent.ConcurrentBag<DeviceInfoModel>(channelDeviceInfos);
            }
            var cmbSelect = sender as ComboBox;
            // From here ChannelValue names the newly selected channel; it is null if the combo box
            // has no selection.
            GlobalDataViewModel.Instance.ChannelValue = cmbSelect.SelectedValue?.ToString();
            diagnosis.DiagnosisList.Clear();
            var cmbValue = GlobalDataViewModel.Instance.ChannelValue;
            // Looks up the saved statistics of the new channel by its channel string.
            var statisticsModel = diagnosis.viewModels.FirstOrDefault(f => f.Channel == GlobalDataViewModel.Instance.ChannelValue);
            if (statisticsModel != null)
            {
                // Fields are copied into the existing view model rather than replacing it, so
                // bindings to that object keep working.
                diagnosis.viewModel.Total = statisticsModel.Total;
                diagnosis.viewModel.FaultCount = statisticsModel.FaultCount;
                diagnosis.viewModel.TotalPercen = statisticsModel.TotalPercen;
                diagnosis.viewModel.LampTotal = statisticsModel.LampTotal;
                diagnosis.viewModel.LampFaultCount = statisticsModel.LampFaultCount;
                diagnosis.viewModel.LampPercen = statisticsModel.LampPercen;
                diagnosis.viewModel.AmperiteTotal = statisticsModel.AmperiteTotal;
                diagnosis.viewModel.AmperiteFaultCount = statisticsModel.AmperiteFaultCount;
                diagnosis.viewModel.AmperiteFaultPercen = statisticsModel.AmperiteFaultPercen;
            }
            else
            {
                // With no statistics for the channel, a new empty view model is created, and
                // DataContext must be reset because bindings still point at the old object.
                diagnosis.viewModel = new DiagnosisStatisticsViewModel();
                this.diagnosis.DataContext = diagnosis.viewModel;
            }
            // The visible diagnosis list is refilled from the full list, keeping only entries of
            // the selected channel.
            var diagnosisAllList = diagnosis.DiagnosisAllList.Where(w => w.Channel == cmbValue).ToList();
            foreach (var item in diagnosisAllList)
            {
                diagnosis.DiagnosisList.Add(item);
            }
            scene.SelectionChanged();
            // If ChannelValue is neither "0" nor "1", this bag stays empty and no device data is
            // restored.
            var deviceInfos = new System.Collections.Concurrent.ConcurrentBag<DeviceInfoModel>();
            if (GlobalDataViewModel.Instance.ChannelValue == "0")
            {
                deviceInfos = GlobalDataModel.ChannelADeviceInfoList;
            }
            if (GlobalDataViewModel.Instance.ChannelValue == "1")
            {
                deviceInfos = GlobalDataModel.ChannelBDeviceInfoList;
            }
            // Restores the saved device data of the new channel into the shared list, matching
            // devices by No.
            foreach (var item in deviceInfos)
            {
                var deviceInfoModel = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.No == item.No);
                if (deviceInfoModel != null)
                {
                    // Properties are copied onto the existing object instead of replacing it, so
                    // views holding that object see the new values; devices of the shared list
                    // with no saved entry keep their current values.
                    deviceInfoModel.Background = item.Background;
                    deviceInfoModel.CardNo = item.CardNo;
                    deviceInfoModel.Channel = item.Channel;
                    deviceInfoModel.ColourType = item.ColourType;
                    deviceInfoModel.Column = item.Column;
                    deviceInfoModel.CurrentBrightness = item.CurrentBrightness;
                    deviceInfoModel.CurrentColour = item.CurrentColour;
                    deviceInfoModel.CurrentColourTemperature = item.CurrentColourTemperature;
                    deviceInfoModel.DeviceAddress = item.DeviceAddress;
                    deviceInfoModel.DeviceAddressColor = item.DeviceAddressColor;
                    deviceInfoModel.DeviceFaultStatus = item.DeviceFaultStatus;
                    deviceInfoModel.DeviceStatus = item.DeviceStatus;
                    deviceInfoModel.DeviceType = item.DeviceType;
                    deviceInfoModel.DimmingCurve = item.DimmingCurve;
                    deviceInfoModel.EcgAddress = item.EcgAddress;
                    deviceInfoModel.EcgAddressColor = item.EcgAddressColor;
                    deviceInfoModel.EcgName = item.EcgName;
                    deviceInfoModel.EcgType = item.EcgType;
                    deviceInfoModel.Enable = item.Enable;
                    deviceInfoModel.FadeTime = item.FadeTime;
                    deviceInfoModel.Groups = item.Groups;
                    deviceInfoModel.Image = item.Image;
                    deviceInfoModel.IsColourTempType = item.IsColourTempType;
                    deviceInfoModel.IsColourType = item.IsColourType;
                    deviceInfoModel.IsEnabled = item.IsEnabled;
                    deviceInfoModel.MaxBrightness = item.MaxBrightness;
                    deviceInfoModel.MaxColourTemperature = item.MaxColourTemperature;
                    deviceInfoModel.MaxPhyColourTemperature = item.MaxPhyColourTemperature;
                    deviceInfoModel.MinBrightness = item.MinBrightness;
                    deviceInfoModel.MinColourTemperature = item.MinColourTemperature;
                    deviceInfoModel.MinPhyColourTemperature = item.MinPhyColourTemperature;
                    deviceInfoModel.MinPhysicalBrightness = item.MinPhysicalBrightness;
                    deviceInfoModel.OfflineColour = item.OfflineColour;
                    deviceInfoModel.OfflineColourTemperature = item.OfflineColourTemperature;
                    deviceInfoModel.OpenColour = item.OpenColour;
                    deviceInfoModel.OpenColourTemperature = item.OpenColourTemperature;
                    deviceInfoModel.PowerOffBrightness = item.PowerOffBrightness;
                    deviceInfoModel.PowerOnBrightness = item.PowerOnBrightness;
                    deviceInfoModel.ReadType = item.ReadType;
                    deviceInfoModel.Row = item.Row;
                    deviceInfoModel.Scenes = item.Scenes;
                    deviceInfoModel.ToolTipInfo = item.ToolTipInfo;
                }
                else
                {
                    // A saved device with no match by No is added to the shared list as is.
                    GlobalDataModel.DeviceInfoList.Add(item);
                }
            }
        }
    }
}
