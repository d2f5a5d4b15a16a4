/*
 * Backs a WPF page that shows and edits the settings of one brightness-only lighting device. The
 * constructor copies the passed DeviceInfoModel into a static DeviceDetailViewModel, binds it as
 * DataContext, builds the group buttons and a 4×4 scene grid, and registers static receive
 * delegates so that device, group, scene and dimming-curve replies update the page. Button
 * handlers send single control commands or the whole configuration through ISendDeviceManage.
 * Scene state lives in the generated controls and is gathered into the Scenes list by a name-based
 * visual tree walk before sending or closing. Group membership is kept twice, as button colour and
 * as the static Groups collection, and every handler updates both together.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Business.GroupManage;
using DaliGatewayConfiguration.Business.SceneManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;

namespace DaliGatewayConfiguration.Views.DeviceDetail
{
    /// <summary>
    /// DeviceBrightnessDetail.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceBrightnessDetail : Page
    {
        #region 変数
        /// <summary>
        /// Static, so every instance of this page shares one collection; LoadDeviceDetailUi
        /// replaces it on each construction. It holds zero-based group numbers as strings, so "0"
        /// stands for button G1.
        /// </summary>
        public static ObservableCollection<string> Groups = new ObservableCollection<string>();
        /// <summary>
        /// Filled by FindChildControls from the scene grid; entries are matched by No and updated
        /// in place on later harvests, so repeated calls do not duplicate them.
        /// </summary>
        private List<DeviceSceneModel> Scenes = new List<DeviceSceneModel>();
        /// <summary>
        /// Channel and address that every command from this page targets; adr can later be replaced
        /// by DeviceAddress_LostFocus.
        /// </summary>
        private string chl = null;
        private string adr = null;
        private DeviceInfoModel deviceInfoModel = new DeviceInfoModel();
        /// <summary>
        /// Static and reassigned by each constructor, so the receive delegates and handlers all
        /// work on whichever view model was set last.
        /// </summary>
        public static DeviceDetailViewModel viewModel;
        private readonly ISendDeviceManage sendDeviceManage;
        private readonly IReceiveDeviceManage receiveDeviceManage;
        #endregion

        #region 初期化
        public DeviceBrightnessDetail(DeviceInfoModel deviceInfo)
        {
            deviceInfoModel = deviceInfo;
            sendDeviceManage = new SendDeviceManage();
            receiveDeviceManage = new ReceiveDeviceManage();
            this.InitializeComponent();

            // The JSON round trip builds the view model from properties whose names match the
            // device model, giving a separate object that the page edits without writing into
            // deviceInfo.
            var serializer = new JavaScriptSerializer();
            var json = serializer.Serialize(deviceInfo);
            LogUtil.Info("【DeviceBrightnessDetail】" + json);
            DeviceBrightnessDetail.viewModel = serializer.Deserialize<DeviceDetailViewModel>(json);

            chl = deviceInfo.Channel;
            adr = deviceInfo.DeviceAddress;
            this.DataContext = viewModel;
            // These are plain assignments to static delegates, not subscriptions, so each new page
            // replaces the previous page's handlers and replies reach only the newest page.
            ReceiveDeviceManage.delegateDeviceConfig = SetDeviceConfig;
            ReceiveDeviceManage.delegateDeviceDimmingCurve = (val) =>
            {
                // The reply is parsed as an integer, so "2" selects curve index 2; non-numeric
                // text throws FormatException.
                viewModel.DimmingCurve = int.Parse(val);
            };
            ReceiveGroupManage.delegateDeviceGroup = SetDeviceGroup;
            ReceiveSceneManage.delegateDeviceScene = SetDeviceScene;
            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            // Must run after viewModel is assigned, because it stores the brightness list on
            // viewModel and binds the combo boxes to it.
            LoadDeviceDetailUi(deviceInfo);

            viewModel.SwitchControl = LangHelper.Lang("lang2024010401");// "On/Off";
        }


        /// <summary>
        /// 画面初期化用
        /// </summary>
        /// <param name="deviceInfo"></param>
        private void LoadDeviceDetailUi(DeviceInfoModel deviceInfo)
        {

            #region　輝度リスト
            // There are 101 entries keyed 0–100 in order, so a combo's SelectedIndex equals the
            // percentage: index 40 shows "40 %". The scene, send and control code stores and sends
            // SelectedIndex as the brightness and relies on this.
            Dictionary<int, string> brightnessList = new Dictionary<int, string>();
            for (int i = 0; i <= 100; i++)
            {
                brightnessList.Add(i, i.ToString() + " %");
            }
            viewModel.BrightnessControl = brightnessList;
            #endregion

            #region　グループ
            //グループ

            Label iamge = new Label();
            iamge.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            iamge.Content = LangHelper.Lang("lang2023113027");// "Group";
            iamge.Margin = new Thickness(5, 0, 5, 0);
            DeviceGroupPanel.Children.Add(iamge);


            // A new collection for each page, filled below from the device's current group
            // memberships.
            Groups = new ObservableCollection<string>();
            for (int i = 0; i < DcaConfiguration.GroupNumber; i++)
            {
                // Membership is matched on the zero-based index as a string, so a device whose
                // Groups contains "2" lights button G3. When deviceInfo is null, the ?. chain
                // yields null and the button stays gray.
                var group = deviceInfo?.Groups.FirstOrDefault(f => f == i.ToString());
                Button btn = new Button();
                btn.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                btn.MinHeight = 30;
                btn.MinWidth = 30;
                btn.Content = "G" + (i + 1);
                // The zero-based number in Tag is the group id written to Groups by
                // ButtonGroup_Click and compared by SetDeviceGroup.
                btn.Tag = i;
                btn.Margin = new Thickness(20, 0, 0, 0);
                // Colour encodes membership: DeepSkyBlue means member and LightGray means not. The
                // click handler and SetDeviceGroup both read and write it.
                btn.Background = new SolidColorBrush(Colors.LightGray);
                if (!string.IsNullOrEmpty(group))
                {
                    btn.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                    Groups.Add(group);
                }
                btn.Click += ButtonGroup_Click;
                DeviceGroupPanel.Children.Add(btn);

            }

            #endregion

            #region　シーン
            int no = 0;
            // Creates 16 scenes numbered 0–15 in four rows by four columns, placed in grid columns
            // 1–4; scene 5 lands in row 1, column 2.
            for (int row = 0; row < 4; row++)
            {
                int col = 1;
                for (int i = 0; i < 4; i++)
                {
                    #region　シーン
                    var scene = deviceInfo?.Scenes.FirstOrDefault(f => f.No == no.ToString());


                    WrapPanel brightnessPanel = new WrapPanel();
                    // Names are a fixed prefix plus the scene number. SetDeviceScene finds panels
                    // and controls by these exact names and FindChildControls by the prefixes, so
                    // renaming breaks both.
                    brightnessPanel.Name = "SceneWrapPanelBri" + no.ToString();
                    Grid.SetRow(brightnessPanel, row);
                    Grid.SetColumn(brightnessPanel, col);

                    CheckBox statusCheck = new CheckBox();
                    statusCheck.Tag = no;
                    statusCheck.Name = "SceneCheckBox" + no.ToString();
                    statusCheck.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    if (scene?.IsEnabled == 1)
                    {
                        statusCheck.IsChecked = true;
                    }
                    else
                    {
                        statusCheck.IsChecked = false;
                    }
                    // The checkbox is added before the combo box, so FindChildControls visits it
                    // first and creates the Scenes entry that the combo box branch then updates.
                    brightnessPanel.Children.Add(statusCheck);

                    Label labelIndex = new Label();
                    labelIndex.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    // Shows the one-based scene number, while Tag and the names use the zero-based
                    // one.
                    labelIndex.Content = no + 1;
                    labelIndex.Width = 30;
                    brightnessPanel.Children.Add(labelIndex);

                    ComboBox brightnessCombox = new ComboBox();
                    brightnessCombox.HorizontalAlignment = HorizontalAlignment.Left;
                    brightnessCombox.Width = 75;
                    brightnessCombox.Height = 25;
                    brightnessCombox.Name = "SceneBrightness" + no.ToString();
                    brightnessCombox.Tag = no;
                    brightnessCombox.ItemsSource = viewModel.BrightnessControl;
                    brightnessCombox.DisplayMemberPath = "Value";
                    brightnessCombox.SelectedIndex = 0;
                    // Stored brightness is shown only for enabled scenes; Brightness "80" selects
                    // index 80 ("80 %"). Disabled or unknown scenes stay at 0 %.
                    if (!string.IsNullOrEmpty(scene?.Brightness) && scene?.IsEnabled == 1)
                    {
                        brightnessCombox.SelectedIndex = int.Parse(scene?.Brightness);
                    }
                    brightnessPanel.Children.Add(brightnessCombox);


                    ScenarioConfigGrid.Children.Add(brightnessPanel);
                    col++;
                    no++;
                    #endregion

                }
            }
            #endregion

            #region　下拉框初期化
            //上电亮度
            PowerOnBrightnessComb.ItemsSource = CommonMap.PowerOnBrightness();
            //最大亮度
            MaxBrightnessComb.ItemsSource = viewModel.BrightnessControl;
            //最小亮度
            MinBrightnessComb.ItemsSource = viewModel.BrightnessControl;
            //掉电亮度
            PowerOffBrightnessComb.ItemsSource = CommonMap.PowerFailBrightness();

            //亮度控制
            BrightnessControlComb.ItemsSource = viewModel.BrightnessControl;

            //渐变时间
            FadeTimeComb.ItemsSource = CommonMap.FadeTime;
            DimmingCurveComb.ItemsSource = CommonMap.DimmingCurve;
            #endregion
        }
        #endregion

        #region groupモード変更
        private void ButtonGroup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var button = sender as Button;
            var res = GlobalDataModel.EtsGroupList.FirstOrDefault(f => f.GroupNo == button.Tag?.ToString());
            // When no ETS group has this number, res is null and the comparison counts as a type
            // mismatch unless ColourType is null. On a mismatch a click can only remove
            // membership, and adding shows a warning.
            if (res?.Type != viewModel.ColourType)
            {
                // Compares the string forms of the brushes, because each brush is a new instance
                // and reference equality would never match; the same colour gives the same string.
                if (button.Background.ToString() == new SolidColorBrush(Colors.DeepSkyBlue).ToString() && (!string.IsNullOrEmpty(button.Tag.ToString())))
                {
                    button.Background = new SolidColorBrush(Colors.LightGray);
                    //groupのリストから取消する場合、consoleでCH Address or group機器のCheckを外す。
                    Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == button.Tag.ToString()));
                }
                else
                {

                    MessageBoxHelper.Warn(LangHelper.Lang("lang2024052702"));//"Only devices with the same type as group can be added!"
                }
            }
            else
            {
                if (button.Background.ToString() == new SolidColorBrush(Colors.DeepSkyBlue).ToString() && (!string.IsNullOrEmpty(button.Tag.ToString())))
                {
                    button.Background = new SolidColorBrush(Colors.LightGray);
                    //groupのリストから取消する場合、consoleでCH Address or group機器のCheckを外す。
                    Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == button.Tag.ToString()));
                }
                else
                {
                    button.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                    // Adds the tag string, the same form that SetDeviceGroup and
                    // LoadDeviceDetailUi use.
                    Groups.Add(button.Tag.ToString());
                }
            }

        }
        #endregion

        #region 機器設定読込
        public void SetDeviceConfig(DeviceInfoModel model)
        {
            // Only replies for the LAM colour type are applied; all others are ignored. Unlike the
            // group and scene setters, this one does not go through the Dispatcher.
            if (((int)model.ColourType) != (int)DeviceTypeEnum.LAM) return;
            viewModel.PowerOnBrightness = model.PowerOnBrightness;
            viewModel.PowerOffBrightness = model.PowerOffBrightness;
            viewModel.FadeTime = model.FadeTime;
            viewModel.MinPhysicalBrightness = model.MinPhysicalBrightness;
            viewModel.MaxBrightness = model.MaxBrightness;
            viewModel.MinBrightness = model.MinBrightness;
            viewModel.EcgName = model.EcgName;

        }
        #endregion

        #region 機器グループ設定読込
        /// <summary>
        /// Takes pipe-separated zero-based group numbers. "0|3" turns G1 and G4 blue and leaves
        /// Groups holding "0" and "3", while every other button turns gray and its number is
        /// removed.
        /// </summary>
        public void SetDeviceGroup(string groups)
        {
            // Invoke runs the update on the application's UI thread, which WPF requires for
            // changing controls, and waits for it to finish.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var panel = this.DeviceGroupPanel.Children;
                string[] values = groups.Split('|');

                foreach (var item in panel)
                {

                    Button button = item as Button;
                    // Skips the leading "Group" label, which is not a Button.
                    if (button == null) continue;

                    button.Background = new SolidColorBrush(Colors.LightGray);
                    Groups.Remove(button.Tag.ToString());

                    foreach (string str in values)
                    {
                        if (str == button.Tag.ToString())
                        {
                            button.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                            // Guards against adding the same group twice when a number appears
                            // more than once in the reply.
                            if (Groups.Any(e => e == str) == false)
                            {
                                Groups.Add(button.Tag.ToString());
                            }
                        }

                    }
                }
            });
        }
        #endregion

        #region 機器scene設定読込
        /// <summary>
        /// Frames are separated by '*', fields by ';', and parameters inside a field by ',' as
        /// key=value pairs.
        /// </summary>
        public void SetDeviceScene(string scenes)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var panel = this.ScenarioConfigGrid.Children;
                string[] sceneFrames = scenes.Split('*');
                // These values persist across fields and frames, so a field without scsno, chal,
                // adr or enb reuses the last value parsed.
                string scsno = "";
                string chal = "";
                // This local adr hides the page's adr field, so addresses parsed from the reply
                // never change the command target.
                string adr = "";
                string enb = "";
                string cft = "";
                string brightnessValue = "";

                foreach (string s in sceneFrames)
                {
                    if (string.IsNullOrEmpty(s)) continue;
                    string[] sceneFields = s.Split(';');
                    foreach (string field in sceneFields)
                    {
                        string[] parameters = field.Split(',');

                        // Fields with fewer than two parameters are skipped without touching
                        // controls or the cache.
                        if (parameters.Length < 2) continue;
                        // Reset for each field so that a bt from an earlier field is not applied
                        // again.
                        brightnessValue = "";
                        foreach (string parameter in parameters)
                        {
                            var keyValue = parameter.Split('=');
                            switch (keyValue[0])
                            {
                                case "scsno":
                                    scsno = keyValue[1];
                                    break;
                                case "chal":
                                    chal = keyValue[1];
                                    break;
                                case "enb":
                                    // The checkbox is looked up with the current scsno, so scsno
                                    // must come before enb in the field or carry over from an
                                    // earlier one.
                                    string wrap = "SceneWrapPanelBri" + scsno;
                                    WrapPanel wrapPanel = panel.OfType<WrapPanel>().FirstOrDefault(b => b.Name == wrap);
                                    string check = "SceneCheckBox" + scsno;
                                    CheckBox checkbox = wrapPanel?.Children?.OfType<CheckBox>().FirstOrDefault(b => b.Name == check);
                                    checkbox.IsChecked = int.Parse(keyValue[1]) == 1;
                                    enb = keyValue[1];
                                    break;
                                case "adr":
                                    adr = keyValue[1];
                                    break;
                                case "cft":
                                    cft = keyValue[1];

                                    break;

                                case "bt":
                                    brightnessValue = keyValue[1];
                                    break;
                            }
                        }
                     

                        #region brightness
                        // Applies brightness only to enabled scenes, the same rule
                        // LoadDeviceDetailUi uses. "scsno=2,chal=1,adr=5,enb=1,bt=60" checks scene
                        // 2 and selects index 60.
                        if (!string.IsNullOrEmpty(brightnessValue) && enb == "1")
                        {
                            string wrap = "SceneWrapPanelBri" + scsno;
                            WrapPanel wrapPanel = panel.OfType<WrapPanel>().FirstOrDefault(b => b.Name == wrap);
                            string brightness = "SceneBrightness" + scsno;
                            ComboBox brightnessBox = wrapPanel?.Children?.OfType<ComboBox>().FirstOrDefault(b => b.Name == brightness);
                            brightnessBox.SelectedIndex = int.Parse(brightnessValue);
                        }
                       
                        #endregion
                  
                        // Also updates the global cached device found by the parsed channel and
                        // address; the example above updates scene "2" of the device at channel 1,
                        // address 5. A field for an uncached device is skipped.
                        var deviceInfo = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == adr);
                        if (deviceInfo == null) continue;
                        var scene = deviceInfo.Scenes.FirstOrDefault(f => f.No == scsno);
                        if (scene == null)
                        {
                            // int.Parse(enb) needs an enb value from this field or an earlier one;
                            // an empty enb throws.
                            scene = new DeviceSceneModel() { No = scsno, IsEnabled = int.Parse(enb), Brightness = brightnessValue};
                            deviceInfo.Scenes.Add(scene);
                        }
                        else
                        {
                            scene.IsEnabled = int.Parse(enb);
                            scene.Brightness = brightnessValue;
                        }
                    }
                }
            });
        }
        #endregion

        #region 
        //Refreshボタン　画面の状態reload操作
        private void DeviceInfoBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only sends a read request; the page changes when the receive delegates registered in
            // the constructor are invoked.
            sendDeviceManage.ReadDeviceConfigInfo(chl, adr, viewModel.DeviceType, viewModel.ColourType);
        }
        //Send to all ボタン　　画面の操作を全てConsoleに送信　
        private void SendAllBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The device is found by the view model's channel and address; nothing is sent when it
            // is not cached.
            var lightDevice = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == viewModel.Channel && f.DeviceAddress == viewModel.DeviceAddress);
            if (lightDevice == null) return;

            DeviceInfoModel device = new DeviceInfoModel();
            // Starts from the cached record, then overwrites its fields with the current
            // selections on the page.
            device = lightDevice.Clone();
            device.Channel = chl.ToString();
            device.DeviceAddress = viewModel.DeviceAddress;
            device.DeviceType = viewModel.DeviceType;
            device.ColourType = EnumExtensions.StringToEnum(viewModel.ColourType);
            device.PowerOnBrightness = PowerOnBrightnessComb.SelectedValue?.ToString();
            device.PowerOffBrightness = PowerOffBrightnessComb.SelectedValue?.ToString();
            // Fade time is sent as the selected index, not as a selected value like the brightness
            // fields.
            device.FadeTime = FadeTimeComb.SelectedIndex.ToString();
            device.MaxBrightness = MaxBrightnessComb.SelectedValue?.ToString();
            device.MinBrightness = MinBrightnessComb.SelectedValue?.ToString();
            device.Enable = "1";

            // Passes the current adr and the device address; an empty result stops the send, and
            // otherwise the returned address replaces the device address.
            var chal = sendDeviceManage.AddressCardChange(chl, adr, device.DeviceAddress);
            if (string.IsNullOrEmpty(chal)) return;
            device.DeviceAddress = chal;
            device.Groups = Groups.ToList();

            // Refreshes Scenes from the grid so the sent scenes match what the page shows now.
            FindChildControls(this.ScenarioConfigGrid);
            device.Scenes = this.Scenes;

            sendDeviceManage.SetDeviceConfig(device, false);
        }
        #endregion

        #region scene各checkbox状態値格納
        /// <summary>
        /// Walks the visual tree recursively and copies scene controls into Scenes, using their Tag
        /// as the scene number.
        /// </summary>
        private void FindChildControls(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is FrameworkElement frameworkElement)
                {
                    if (frameworkElement != null)
                    {
                        if (frameworkElement.Name.Contains("SceneCheckBox"))
                        {
                            var scene = frameworkElement as System.Windows.Controls.CheckBox;
                            var item = Scenes.FirstOrDefault(f => f.No == scene.Tag?.ToString());
                            if (item == null)
                            {
                                // A null IsChecked counts as disabled (0).
                                DeviceSceneModel model = new DeviceSceneModel() { No = scene.Tag?.ToString(), IsEnabled = (scene.IsChecked ?? false) == true ? 1 : 0 };
                                Scenes.Add(model);
                            }
                            else
                            {
                                item.IsEnabled = (scene.IsChecked ?? false) == true ? 1 : 0;
                            }
                        }
                        else if (frameworkElement.Name.Contains("SceneBrightness"))
                        {
                            var scene = frameworkElement as System.Windows.Controls.ComboBox;
                            var item = Scenes.FirstOrDefault(f => f.No == scene.Tag?.ToString());
                            // Stores SelectedIndex, which equals the percentage; this relies on
                            // the checkbox branch having already created the entry for this scene.
                            item.Brightness = scene.SelectedIndex.ToString();
                        }
                        else if (frameworkElement.Name.Contains("SceneColour"))
                        {
                            var scene = frameworkElement as System.Windows.Controls.TextBlock;
                            var item = Scenes.FirstOrDefault(f => f.No == scene.Tag?.ToString());
                            // Expects three ';'-separated parts, each with a ':' before its value;
                            // "R:255;G:0;B:10" yields "255", "0" and "10".
                            string[] rgbArr = scene.Text.Split(';');

                            item.ColourR = rgbArr[0].Split(':')[1];
                            item.ColourG = rgbArr[1].Split(':')[1];
                            item.ColourB = rgbArr[2].Split(':')[1];
                        }
                        else if (frameworkElement.Name.Contains("SceneColorTempe"))
                        {
                            // "SceneColorTempe" is spelled without the u, so the colour branch
                            // above does not capture it; "3000K" is stored as "3000".
                            var scene = frameworkElement as System.Windows.Controls.TextBlock;
                            var item = Scenes.FirstOrDefault(f => f.No == scene.Tag?.ToString());
                            item.ColourTemperature = scene.Text?.ToString()?.Replace("K", "");
                        }

                        // Descends only into unnamed elements and scene wrap panels, so named
                        // controls and other named containers are not searched.
                        if (string.IsNullOrEmpty(frameworkElement.Name) || frameworkElement.Name.Contains("SceneWrapPanel"))
                        {
                            FindChildControls(child);
                        }
                    }
                }
            }
        }
        #endregion

        #region 画面去　Buttonボタン
        private void CloseDeviceDetail_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hides the page before navigating back.
            this.Visibility = Visibility.Collapsed;
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
                NavigationService.RemoveBackEntry();
                NavigationService.Content = null;
            }
            // Collects the scenes and writes the view model, groups and scenes back into the
            // cache, so edits persist when the page closes even without Send to all.
            FindChildControls(this.ScenarioConfigGrid);
            CommonMethod.ViewModelUpdateCacheModel(viewModel, Groups.ToList(), this.Scenes);
        }
        #endregion

        #region 機器制御

        #region On/off　スイッチ　
        //On/Off control
        private void OpenControlBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Command "swh" with "1" switches on; the Dim to Black handler sends "0".
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "1");
        }
        //Dim to Black
        private void CloseControlBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "0");
        }
        #endregion

        #region 輝度
        //brightness
        private void BrightnessControlBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The selected index is the percentage, so index 75 sends "75".
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "bt", string.Format("{0}", BrightnessControlComb.SelectedIndex));
        }
        #endregion

        #region RGB
        private void ColourControlBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Pipe-prefixed triple; R=255, G=128, B=0 sends "|255|128|0".
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rgb", string.Format("|{0}|{1}|{2}", viewModel.ColourControlModel.ColorR, viewModel.ColourControlModel.ColorG, viewModel.ColourControlModel.ColorB));
        }
        #endregion

        #region Colourtemperature
        private void ColourTemperatureControlBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A null temperature is sent as an empty string.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "ct", viewModel.ColourTemperatureControl ?? "");
        }
        #endregion

        #region Adjust
        //Adjust Dimming Level Up
        private void AdjustControlUp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Command "rc" with "0" steps up; the Down handler sends "1".
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rc", "0");
        }
        //Adjust Dimming Level Down
        private void AdjustControlDown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rc", "1");
        }
        #endregion

        #region DimmingCurve
        private void DeviceAddress_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx != null)
            {
                // Changes the target of every later command and the address that SendAllBtn_Click
                // passes as the current one.
                adr = CommonMethod.AddressOffset(tbx.Text);
            }
        }

        private void QueryDimmingCurve_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The reply is handled by the dimming-curve delegate set in the constructor, which
            // writes it into the view model.
            sendDeviceManage.AskDimmingCurve(chl, adr, viewModel.DeviceType);
        }

        private void SetDimmingCurve_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dimmingCurve = this.DimmingCurveComb.SelectedIndex;
            // The index is stored in the view model before sending, so the bound view shows the
            // choice without waiting for a reply.
            viewModel.DimmingCurve = dimmingCurve;
            sendDeviceManage.SetDimmingCurve(chl, adr, viewModel.DeviceType, string.Format("{0}", dimmingCurve));
        }
        #endregion

        #endregion
    }
}
