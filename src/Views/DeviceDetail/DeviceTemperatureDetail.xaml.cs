/*
 * A WPF page for viewing and editing one colour-temperature lighting device on a DALI gateway. The
 * constructor copies the device data into a view model and registers static callbacks, so that
 * replies about configuration, groups, scenes and dimming curve are written back into this page.
 * It then builds the group buttons and a 4×4 scene grid in code. Scene controls carry names built
 * from their scene number, which lets incoming scene replies find them and lets FindChildControls
 * collect them into Scenes before a send or close. Every colour-temperature picker goes through
 * GetColourTemperature, which opens a modal dialog and writes the chosen value back through a
 * callback. The control buttons each send one command to the page's current channel and address.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Business.GroupManage;
using DaliGatewayConfiguration.Business.SceneManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using DaliGatewayConfiguration.Views.Selector;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DaliGatewayConfiguration.Views.DeviceDetail
{
    /// <summary>
    /// DeviceTemperatureDetail.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceTemperatureDetail : Page
    {
        /// <summary>
        /// Group numbers the device belongs to, as 0-based strings that match each group button's
        /// Tag. The list is rebuilt in LoadDeviceDetailUi, toggled by clicks, replaced by
        /// SetDeviceGroup, and sent or cached on send and close.
        /// </summary>
        private ObservableCollection<string> Groups = new ObservableCollection<string>();
        /// <summary>
        /// Scene entries collected from the grid by FindChildControls. The list lives across calls,
        /// so later collections update the existing entries instead of adding duplicates.
        /// </summary>
        private List<DeviceSceneModel> Scenes = new List<DeviceSceneModel>();

        /// <summary>
        /// Channel and address used as the target of every outgoing command. adr is rewritten when
        /// the address box loses focus.
        /// </summary>
        private string chl;
        private string adr;
        /// <summary>
        /// Bound as DataContext. It is a separate object built from the constructor argument, so
        /// edits here do not change that argument.
        /// </summary>
        private DeviceDetailViewModel viewModel;
        private readonly ISendDeviceManage sendDeviceManage;
        private readonly IReceiveDeviceManage receiveDeviceManage;

        /// <summary>
        /// The order of steps matters: InitializeComponent must run before the named panels and
        /// combos are used, and viewModel must exist before the swatch colours are computed.
        /// </summary>
        public DeviceTemperatureDetail(DeviceInfoModel deviceInfo)
        {
            sendDeviceManage = new SendDeviceManage();
            receiveDeviceManage = new ReceiveDeviceManage();
            InitializeComponent();
            // Serializing and then deserializing builds a new DeviceDetailViewModel from the
            // public properties of deviceInfo, instead of sharing the same object.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string json = serializer.Serialize(deviceInfo);
            LogUtil.Info("【DeviceTemperatureDetail】" + json);
            viewModel = serializer.Deserialize<DeviceDetailViewModel>(json);

            chl = deviceInfo.Channel;
            adr = deviceInfo.DeviceAddress;
            // Swatch colours are computed from the loaded values before binding, so the colour
            // buttons show correctly on first display.
            ColourTemperatureBackground();
            this.DataContext = viewModel;

            // These are plain assignments to static members, so each new page replaces the handler
            // left by the page before it; only the page built last receives gateway replies.
            ReceiveDeviceManage.delegateDeviceConfig = new ReceiveDeviceManage.DelegateDeviceConfig(SetDeviceConfig);
            ReceiveDeviceManage.delegateDeviceDimmingCurve = new ReceiveDeviceManage.DelegateDeviceDimmingCurve((string val) =>
            {
                // A dimming-curve reply must be a plain integer text, otherwise int.Parse throws
                // inside the callback.
                viewModel.DimmingCurve = int.Parse(val);
            });

            ReceiveGroupManage.delegateDeviceGroup = new ReceiveGroupManage.DelegateReceiveDeviceGroup(SetDeviceGroup);
            ReceiveSceneManage.delegateDeviceScene = new ReceiveSceneManage.DelegateReceiveDeviceScene(SetDeviceScene);
            // Merging the language dictionary into this page's resources lets the page's resource
            // lookups resolve localized text.
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            LoadDeviceDetailUi(deviceInfo);
            // Set after LoadDeviceDetailUi, so the switch-control label is the last value written
            // during construction.
            viewModel.SwitchControl = LangHelper.Lang("lang2024010401");
        }


        /// <summary>
        /// Recomputes every swatch colour against the current min/max colour-temperature range and
        /// stores each as a colour string. Changing min or max shifts every swatch, which is why
        /// SetDeviceConfig calls this again after loading new limits.
        /// </summary>
        private void ColourTemperatureBackground()
        {
            var min = viewModel.MinColourTemperature;
            var max = viewModel.MaxColourTemperature;
            viewModel.OpenColourTemperatureBackground = CommonMethod.CalculateColorFromTemperature(viewModel.OpenColourTemperature, min, max).ToString();
            viewModel.OfflineColourTemperatureBackground = CommonMethod.CalculateColorFromTemperature(viewModel.OfflineColourTemperature, min, max).ToString();
            viewModel.MaxColourTemperatureBackground = CommonMethod.CalculateColorFromTemperature(viewModel.MaxColourTemperature, min, max).ToString();
            viewModel.MinColourTemperatureBackground = CommonMethod.CalculateColorFromTemperature(viewModel.MinColourTemperature, min, max).ToString();
            viewModel.MaxPhyColourTemperatureBackground = CommonMethod.CalculateColorFromTemperature(viewModel.MaxPhyColourTemperature, min, max).ToString();
            viewModel.MinPhyColourTemperatureBackground = CommonMethod.CalculateColorFromTemperature(viewModel.MinPhyColourTemperature, min, max).ToString();
            viewModel.ColourTemperatureControlBackground = CommonMethod.CalculateColorFromTemperature(viewModel.ColourTemperatureControl, min, max).ToString();

        }

        //加载设备详情UI界面
        private void LoadDeviceDetailUi(DeviceInfoModel deviceInfo)
        {
            // Maps 0..100 to texts such as "45 %". The code reads SelectedIndex as the percentage
            // itself, which depends on the entries listing in the order they were added: index 45
            // gives key 45.
            Dictionary<int, string> brightness = new Dictionary<int, string>();

            for (int i = 0; i <= 100; i++)
                brightness.Add(i, i + " %");
            viewModel.BrightnessControl = brightness;

            // Leading text label in the group panel. SetDeviceGroup skips it because it is not a
            // Button.
            var label = new Label();
            label.VerticalAlignment = VerticalAlignment.Center;
            label.Content = LangHelper.Lang("lang2023113027");
            label.Margin = new Thickness(5, 0, 5, 0);
            DeviceGroupPanel.Children.Add(label);

            // Reset so that the groups reflect only this device's data.
            Groups = new ObservableCollection<string>();
            //加载分组配置界面
            for (int i = 0; i < DcaConfiguration.GroupNumber; i++)
            {
                // Index i is compared as text with the device's group list. For example, if Groups
                // contains "2", the button labelled "G3" starts blue. If deviceInfo is null, group
                // is null and every button stays grey.
                var group = deviceInfo?.Groups.FirstOrDefault(f => f == i.ToString());
                var b = new Button()
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    MinHeight = 30,
                    MinWidth = 30,
                    Content = "G" + (i + 1),
                    Tag = i,
                    Margin = new Thickness(20, 0, 0, 0),
                    Background = new SolidColorBrush(Colors.LightGray)
                };
                // A blue background marks membership. ButtonGroup_Click and SetDeviceGroup read
                // and set membership through this colour.
                if (!string.IsNullOrEmpty(group))
                {
                    b.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                    Groups.Add(group);
                }
                // Every button shares one handler, which tells the buttons apart by Tag.
                b.Click += ButtonGroup_Click;

                DeviceGroupPanel.Children.Add(b);
            }

            //加载场景配置界面
            var sceneNo = 0;
            // Scene numbers run 0..15, row by row. columnNumber starts at 1, so these panels take
            // grid columns 1 to 4. For example, row 2, column 3 gives sceneNo 11, label "12" and
            // grid column 4.
            for (int row = 0; row < 4; row++)
            {
                var columnNumber = 1;
                for (int column = 0; column < 4; column++)
                {
                    var scene = deviceInfo?.Scenes.FirstOrDefault(f => f.No == sceneNo.ToString());

                    var wrapPanel = new WrapPanel() { };
                    // Each control name ends with the scene number. SetDeviceScene looks these
                    // names up exactly, and FindChildControls matches their prefixes, so changing
                    // a prefix breaks both.
                    wrapPanel.Name = "SceneWrapPanelColourTempe" + sceneNo;
                    Grid.SetRow(wrapPanel, row);
                    Grid.SetColumn(wrapPanel, columnNumber);

                    var check = new CheckBox();
                    check.Tag = sceneNo;
                    check.Name = "SceneCheckBox" + sceneNo;
                    check.VerticalAlignment = VerticalAlignment.Center;
                    // Only scenes with IsEnabled equal to 1 start checked. A missing scene leaves
                    // the box unchecked.
                    if (scene?.IsEnabled == 1)
                    {
                        check.IsChecked = true;
                    }

                    wrapPanel.Children.Add(check);

                    var sceneLabel = new Label();
                    sceneLabel.Content = sceneNo + 1;
                    sceneLabel.Width = 30;
                    sceneLabel.VerticalAlignment = VerticalAlignment.Center;
                    wrapPanel.Children.Add(sceneLabel);

                    var combox = new ComboBox();
                    combox.Width = 75;
                    combox.Height = 25;
                    combox.Name = "SceneBrightness" + sceneNo;
                    combox.Tag = sceneNo;
                    combox.ItemsSource = brightness;
                    combox.DisplayMemberPath = "Value";
                    combox.SelectedIndex = 0;
                    // Stored brightness is shown only for enabled scenes. It is used directly as a
                    // combo index, so "70" selects "70 %". Otherwise index 0 stays selected.
                    if (!string.IsNullOrEmpty(scene?.Brightness) && scene?.IsEnabled == 1)
                    {
                        combox.SelectedIndex = int.Parse(scene?.Brightness);
                    }
                    wrapPanel.Children.Add(combox);

                    // Colour swatch for the scene. Clicking it opens the picker through
                    // ColorTempeButton_Click, which finds its row by this button's Tag.
                    var bColour = new Button();
                    bColour.Height = 25;
                    bColour.Width = 25;
                    bColour.Name = "SceneColorTempeColour" + sceneNo;
                    bColour.Margin = new Thickness(2);
                    bColour.Click += new RoutedEventHandler(ColorTempeButton_Click);
                    if (!string.IsNullOrEmpty(scene?.ColourTemperature) && scene?.IsEnabled == 1)
                    {
                        bColour.Background = new SolidColorBrush(CommonMethod.CalculateColorFromTemperature(scene?.ColourTemperature, viewModel.MinColourTemperature, viewModel.MaxColourTemperature));
                    }
                    wrapPanel.Children.Add(bColour);
                    var textBlock = new TextBlock();
                    // "0K" is the default text. FindChildControls strips the "K", so a scene with
                    // no temperature is collected as "0".
                    textBlock.Text = "0K";
                    bColour.Tag = sceneNo;
                    textBlock.Name = "SceneColorTempeValue" + sceneNo;
                    textBlock.Tag = sceneNo;
                    textBlock.VerticalAlignment = VerticalAlignment.Center;
                    if (!string.IsNullOrEmpty(scene?.ColourTemperature) && scene?.IsEnabled == 1)
                    {
                        textBlock.Text = scene?.ColourTemperature + "K";
                    }

                    wrapPanel.Children.Add(textBlock);

                    ScenarioConfigGrid.Children.Add(wrapPanel);
                    columnNumber++;
                    sceneNo++;
                }
            }

            // Most combos share the same 0..100 brightness map. Power-on, power-fail, fade time
            // and dimming curve use their own lists from CommonMap.
            PowerOnBrightnessComb.ItemsSource = CommonMap.PowerOnBrightness();//开灯亮度
            MaxBrightnessComb.ItemsSource = brightness;//最大亮度
            MinBrightnessComb.ItemsSource = brightness;//最小亮度
            PowerOffBrightnessComb.ItemsSource = CommonMap.PowerFailBrightness();//故障掉电保持亮度
            BrightnessControlComb.ItemsSource = brightness;//亮度控制
            FadeTimeComb.ItemsSource = CommonMap.FadeTime;//亮度渐变时间
            DimmingCurveComb.ItemsSource = CommonMap.DimmingCurve;

        }

        //设备分组点击事件
        void ButtonGroup_Click(object sender, RoutedEventArgs e)
        {
            // Finds the global group entry for this button's number. If the group's type differs
            // from the device's colour type, or no entry exists, the device may only be removed
            // from the group: adding shows a warning, and the method returns before the normal
            // toggle.
            var b = sender as Button;
            var group=GlobalDataModel.EtsGroupList.FirstOrDefault(f=>f.GroupNo== b.Tag?.ToString());
            if (group?.Type!= viewModel.ColourType)
            {
                // Membership is read from the brush's string form. Two brushes of the same colour
                // give the same string, whereas comparing the brush objects themselves would never
                // match.
                if (b.Background.ToString() == new SolidColorBrush(Colors.DeepSkyBlue).ToString())
                {
                    b.Background = new SolidColorBrush(Colors.LightGray);
                    // If the number is not in Groups, FirstOrDefault gives null and Remove changes
                    // nothing.
                    Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == b.Tag.ToString()));
                }
                else
                {
                    MessageBoxHelper.Warn(LangHelper.Lang("lang2024052702"));
                }
              return;
            }

            // Type matches, so a plain toggle: blue becomes grey and the number is removed, grey
            // becomes blue and the number is added.
            if (b.Background.ToString() == new SolidColorBrush(Colors.DeepSkyBlue).ToString())
            {
                b.Background = new SolidColorBrush(Colors.LightGray);
                Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == b.Tag.ToString()));
            }
            else
            {
                b.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                Groups.Add(b.Tag.ToString());
            }

        }

        /// <summary>
        /// Callback for a configuration reply. Models with any colour type other than CTEM are
        /// ignored, so they cannot overwrite this page. Only the fields listed here are copied, and
        /// swatches are recomputed afterwards because min and max may have changed.
        /// </summary>
        public void SetDeviceConfig(DeviceInfoModel model)
        {
            if (model.ColourType != DeviceTypeEnum.CTEM)
                return;

            viewModel.PowerOnBrightness = model.PowerOnBrightness;
            viewModel.PowerOffBrightness = model.PowerOffBrightness;
            viewModel.OpenColourTemperature = model.OpenColourTemperature;
            viewModel.OfflineColourTemperature = model.OfflineColourTemperature;
            viewModel.FadeTime = model.FadeTime;
            viewModel.MinPhysicalBrightness = model.MinPhysicalBrightness;
            viewModel.MaxBrightness = model.MaxBrightness;
            viewModel.MinBrightness = model.MinBrightness;
            viewModel.MaxColourTemperature = model.MaxColourTemperature;
            viewModel.MinColourTemperature = model.MinColourTemperature;
            viewModel.MaxPhyColourTemperature = model.MaxPhyColourTemperature;
            viewModel.MinPhyColourTemperature = model.MinPhyColourTemperature;
            viewModel.EcgName = model.EcgName;
            ColourTemperatureBackground();
        }

        /// <summary>
        /// Callback with a '|'-separated list of 0-based group numbers. Work runs through
        /// Dispatcher.Invoke so the UI elements are touched on the UI thread. For example, "0|3"
        /// leaves G1 and G4 blue, every other button grey, and Groups as {"0","3"}.
        /// </summary>
        public void SetDeviceGroup(string groups)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var array = DeviceGroupPanel.Children;
                var arrGroup = groups.Split('|');
                foreach (var a in array)
                {
                    // Skips the leading label and any other non-button children.
                    var button = a as Button;
                    if (button == null)
                        continue;
                    // Each button is first reset to grey and removed from Groups, so a group
                    // missing from the reply is cleared.
                    button.Background = new SolidColorBrush(Colors.LightGray);
                    Groups.Remove(button.Tag.ToString());
                    foreach (var l in arrGroup)
                    {
                        if (l == button.Tag.ToString())
                        {
                            button.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                            // Guards against adding the same group number twice if the reply
                            // repeats it.
                            if (!Groups.Any(e => e == l))
                            {
                                Groups.Add(button.Tag.ToString());
                            }

                        }
                    }
                }
            });

        }

        /// <summary>
        /// Scsnoa=1,Enb=1,Adr=217,ct=3305,Bt=30*Scsno=2,Enb=1,Adr=217,ct=3305,Bt=70*Scsno=0,Enb=1,Adr=217,ct=3305,Bt=20
        /// </summary>
        public void SetDeviceScene(string scenes)
        {
            // Frames are split by '*', fields inside a frame by ';', and each field holds
            // comma-separated key=value pairs. Keys are matched exactly in lower case. For
            // example, "scsno=2,enb=1,chal=0,adr=5,ct=3300,bt=70" checks scene 2, selects "70 %",
            // shows "3300K" with a matching swatch, and then updates scene "2" of the cached
            // device on channel 0, address 5.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var sceneChildren = ScenarioConfigGrid.Children;
                var sceneFrames = scenes.Split('*');
                // Declared outside the loops, so scsno, enb, chal, adr and cft carry over into
                // later fields and frames. The local adr hides the page field of the same name
                // inside this method.
                string scsno = "",chal="",adr="", enb = "", cft = "", ctt = "",bt="";
                foreach (var scene in sceneFrames)
                {
                    if (string.IsNullOrEmpty(scene))
                        continue;
                    var sceneFields = scene.Split(';');
                    foreach (var field in sceneFields)
                    {
                        var parameters=field.Split(',');
                        // Skips fields with fewer than two comma-separated parts, such as empty
                        // pieces.
                        if (parameters.Length < 2)
                            continue;
                        // Only ctt and bt are cleared for each field. A field without them
                        // therefore resets that scene's brightness and temperature display.
                        ctt = bt = "";
                        foreach(var parameter in parameters)
                        {
                            // Each pair needs an '=', since keyValue[1] is read for every key
                            // handled here.
                            var keyValue = parameter.Split('=');
                            switch (keyValue[0])
                            {
                                case "scsno":
                                    scsno = keyValue[1];
                                    break;
                                // The checkbox is found by the current scsno, so scsno must come
                                // before enb in the field. Otherwise the scene number from the
                                // previous field is used.
                                case "enb":
                                    var panelName = "SceneWrapPanelColourTempe" + scsno;
                                    var wrap = sceneChildren.OfType<WrapPanel>().FirstOrDefault(b=>b.Name== panelName);
                                    var check = "SceneCheckBox" + scsno;
                                    var checkBox = wrap?.Children?.OfType<CheckBox>().FirstOrDefault(b => b.Name == check);
                                    checkBox.IsChecked = int.Parse(keyValue[1]) == 1;//启用
                                    enb = keyValue[1];
                                    break;
                                case "chal":
                                    chal = keyValue[1];
                                    break;
                                case "adr":
                                    adr = keyValue[1];
                                    break;
                                case "cft":
                                    cft = keyValue[1];
                                    break;
                                case "bt":
                                    bt = keyValue[1];
                                    break;
                                case "ct":
                                    ctt = keyValue[1];
                                    break;
                            }
                        }
                        var scenePanelName = "SceneWrapPanelColourTempe" + scsno;
                        var wrapPanel = sceneChildren.OfType<WrapPanel>().FirstOrDefault(b => b.Name == scenePanelName);
                        var brightness="SceneBrightness" + scsno;
                        var comboBox = wrapPanel?.Children?.OfType<ComboBox>().FirstOrDefault(b => b.Name == brightness);
                        // The combo is reset to "0 %" first, and set to bt only when the scene is
                        // enabled.
                        comboBox.SelectedIndex = 0;
                        if (!string.IsNullOrEmpty(bt) && enb == "1")
                        {
                            comboBox.SelectedIndex = int.Parse(bt);
                        }
                        var controlName = "SceneColorTempeValue" + scsno;
                        var textBlock = wrapPanel?.Children?.OfType<TextBlock>().FirstOrDefault(b => b.Name == controlName);
                        textBlock.Text = "0K";
                        controlName = "SceneColorTempeColour" + scsno;
                        var buttonColor = wrapPanel?.Children?.OfType<Button>().FirstOrDefault(b => b.Name == controlName);
                        // The swatch is reset to light grey, and coloured only when an enabled
                        // scene has a temperature.
                        buttonColor.Background = new SolidColorBrush(Color.FromRgb(221, 221, 221));
                        if (!string.IsNullOrEmpty(ctt) && enb == "1")
                        {
                            textBlock.Text = ctt + "K";
                            buttonColor.Background = new SolidColorBrush(CommonMethod.CalculateColorFromTemperature(ctt, viewModel.MinColourTemperature, viewModel.MaxColourTemperature));

                        }

                        //更新数据模型
                        var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == adr);
                        // An unknown device skips only the cache update for this field, after the
                        // on-screen controls have already been updated.
                        if (device == null) continue;
                        var sceneModel = device.Scenes.FirstOrDefault(f => f.No == scsno);
                        // Adds the scene to the cached device if it is missing, or overwrites its
                        // temperature, enabled flag and brightness. int.Parse requires enb to hold
                        // a number at this point.
                        if (sceneModel == null)
                        {
                            sceneModel = new DeviceSceneModel()
                            {
                                No = scsno,
                                ColourTemperature = ctt,
                                IsEnabled = int.Parse(enb),
                                Brightness=bt
                            };
                            device.Scenes.Add(sceneModel);
                        }
                        else
                        {
                            sceneModel.ColourTemperature = ctt;
                            sceneModel.IsEnabled = int.Parse(enb);
                            sceneModel.Brightness = bt;
                        }
                    }
                }
            });
        }

        private void DeviceInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only sends the request. The reply comes back through delegateDeviceConfig into
            // SetDeviceConfig.
            sendDeviceManage.ReadDeviceConfigInfo(chl, adr, viewModel.DeviceType, viewModel.ColourType);
        }

        private void SendAllBtn_Click(object sender, RoutedEventArgs e)
        {
            // The cached device is found by the view model's channel and address. If it is not
            // found, nothing is sent.
            var deviceInfo = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == viewModel.Channel && f.DeviceAddress == viewModel.DeviceAddress);
            if (deviceInfo == null) return;
            DeviceInfoModel modelInfo = new DeviceInfoModel();
            // Cloning keeps every cached field that the following lines do not overwrite.
            modelInfo = deviceInfo.Clone();
            modelInfo.Channel = chl.ToString();
            modelInfo.DeviceAddress = viewModel.DeviceAddress;

            modelInfo.DeviceType = viewModel.DeviceType;
            modelInfo.ColourType = Enums.EnumExtensions.StringToEnum(viewModel.ColourType);
            modelInfo.PowerOnBrightness = PowerOnBrightnessComb.SelectedValue?.ToString();
            // Fade time is sent as an index into CommonMap.FadeTime, while the brightness fields
            // send the combo's selected value.
            modelInfo.FadeTime = FadeTimeComb.SelectedIndex.ToString();
            modelInfo.MaxBrightness = MaxBrightnessComb.SelectedValue?.ToString();
            modelInfo.MinBrightness = MinBrightnessComb.SelectedValue?.ToString();
            modelInfo.PowerOffBrightness = PowerOffBrightnessComb.SelectedValue?.ToString();
            modelInfo.OpenColourTemperature = viewModel.OpenColourTemperature?.ToString();
            modelInfo.OfflineColourTemperature = viewModel.OfflineColourTemperature?.ToString();
            modelInfo.MaxColourTemperature = viewModel.MaxColourTemperature?.ToString();
            modelInfo.MinColourTemperature = viewModel.MinColourTemperature?.ToString();
            modelInfo.MaxPhyColourTemperature = viewModel.MaxPhyColourTemperature?.ToString();
            modelInfo.MinPhyColourTemperature = viewModel.MinPhyColourTemperature?.ToString();
            modelInfo.Enable = "1";

            // The address change goes first. An empty result stops the send before any
            // configuration goes out. Otherwise the returned address replaces the one in the
            // model.
            var result = sendDeviceManage.AddressCardChange(chl, adr, modelInfo.DeviceAddress);//修改设备地址
            if (string.IsNullOrEmpty(result)) return;
            modelInfo.DeviceAddress = result;
            modelInfo.Groups = Groups.ToList();
            // Collects the scene grid into Scenes first, so the model carries the current
            // on-screen scene state.
            FindChildControls(ScenarioConfigGrid);
            modelInfo.Scenes = Scenes;
            sendDeviceManage.SetDeviceConfig(modelInfo,false);
        }
        /// <summary>
        /// Walks the visual tree recursively and copies each scene's checkbox, brightness and
        /// temperature text into Scenes. It descends only into unnamed elements and scene panels.
        /// Inside a panel the checkbox comes before the combo and text block, so the scene entry
        /// already exists when they are read.
        /// </summary>
        private void FindChildControls(DependencyObject parent)
        {
            var count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

                if (child is FrameworkElement frameworkElement)
                {
                    // 处理子控件
                    if (frameworkElement != null)
                    {
                        if (frameworkElement.Name.Contains("SceneCheckBox"))
                        {
                            var checkBox = frameworkElement as CheckBox;
                            var scene = Scenes.FirstOrDefault(f => f.No == checkBox.Tag?.ToString());
                            if (scene == null)
                            {
                                scene = new DeviceSceneModel()
                                {
                                    No = checkBox.Tag?.ToString(),
                                    IsEnabled = checkBox.IsChecked ?? false ? 1 : 0,
                                };
                                Scenes.Add(scene);
                            }
                            else
                            {
                                scene.IsEnabled = checkBox.IsChecked ?? false ? 1 : 0;
                            }

                        }
                        else if (frameworkElement.Name.Contains("SceneBrightness"))
                        {
                            var comboBox = frameworkElement as ComboBox;
                            var scene = Scenes.FirstOrDefault(f => f.No == comboBox.Tag?.ToString());
                            // The combo's index is the brightness percent, as in the 0..100 map.
                            scene.Brightness = comboBox.SelectedIndex.ToString();
                        }
                        else if (frameworkElement.Name.Contains("SceneColorTempeValue"))
                        {
                            var textBlock = frameworkElement as TextBlock;
                            var scene = Scenes.FirstOrDefault(f => f.No == textBlock.Tag?.ToString());
                            // Strips the unit, so "3300K" is stored as "3300".
                            scene.ColourTemperature = textBlock.Text?.ToString()?.Replace("K", "");
                        }
                        // 递归遍历子控件
                        if (string.IsNullOrEmpty(frameworkElement.Name) || frameworkElement.Name.Contains("SceneWrapPanelColourTempe"))
                        {
                            FindChildControls(child);
                        }
                        // Prints each visited element's name to the console.
                        Console.WriteLine("Child Control Name: " + frameworkElement.Name);
                    }
                }
            }
        }
        //根据选择的色温值创建对应颜色
        private void GetColourTemperature(Action<string, Color> func, int currentVal, int min, int max)
        {
            // The dialog receives the current value and the allowed range. ShowDialog blocks until
            // the window closes. Each time the dialog reports a value and colour, the caller's
            // func writes them into its own property.
            ShowDialogModel showDialog = new ShowDialogModel()
            {
                IsVisibility = Visibility.Collapsed,
                Chl = chl,
                Adr=adr,
                LastTimeColorTemperatureVal = currentVal.ToString(),
                MinColorTemperatureVal = min,
                MaxColorTemperatureVal = max
            };
            var colourTemperature = new ColourTemperature(showDialog);
            Window window = new Window()
            {
                Content = colourTemperature,
                Width = 350,
                Height = 200,
                Icon = null,
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Title = ""
            };

            colourTemperature.colorTemperatureChanged = (string v, System.Windows.Media.Color color) =>
            {
                func.Invoke(v, color);
            };
            window.ShowDialog();
        }

        //控制页-单设备-色温
        private void ColourTemperatureControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes the value and swatch colour picked for the live colour-temperature control.
            Action<string, Color> func = (v, color) =>
            {
                viewModel.ColourTemperatureControl = v;
                viewModel.ColourTemperatureControlBackground = color.ToString();
            };
            // An empty value becomes "0" so that int.Parse does not throw. The picker's range
            // comes from the device's min/max, or the global defaults when those are empty.
            viewModel.ColourTemperatureControl = string.IsNullOrEmpty(viewModel.ColourTemperatureControl) ? "0" : viewModel.ColourTemperatureControl;
            var min = string.IsNullOrEmpty(viewModel.MinColourTemperature) ? DcaConfiguration.MinColourTemperatureValue : int.Parse(viewModel.MinColourTemperature);
            var max = string.IsNullOrEmpty(viewModel.MaxColourTemperature) ? DcaConfiguration.MaxColourTemperatureValue : int.Parse(viewModel.MaxColourTemperature);
            GetColourTemperature(func, int.Parse(viewModel.ColourTemperatureControl), min, max);
        }

        //起灯色温值
        private void OpenColourTempBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<string, Color> func = (v, color) =>
            {
                viewModel.OpenColourTemperature = v;
                viewModel.OpenColourTemperatureBackground = color.ToString();
            };
            // Same pattern as above, for the power-on colour temperature.
            viewModel.OpenColourTemperature = string.IsNullOrEmpty(viewModel.OpenColourTemperature) ? "0" : viewModel.OpenColourTemperature;
            var min = string.IsNullOrEmpty(viewModel.MinColourTemperature) ? DcaConfiguration.MinColourTemperatureValue : int.Parse(viewModel.MinColourTemperature);
            var max = string.IsNullOrEmpty(viewModel.MaxColourTemperature) ? DcaConfiguration.MaxColourTemperatureValue : int.Parse(viewModel.MaxColourTemperature);
            GetColourTemperature(func, int.Parse(viewModel.OpenColourTemperature), min, max);

        }

        //系统故障色温值1
        private void OffLineColourTempBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<string, Color> func = (v, color) =>
            {
                viewModel.OfflineColourTemperature = v;
                viewModel.OfflineColourTemperatureBackground = color.ToString();
            };
            // Same pattern, for the colour temperature held when the system fails.
            viewModel.OfflineColourTemperature = string.IsNullOrEmpty(viewModel.OfflineColourTemperature) ? "0" : viewModel.OfflineColourTemperature;
            var min = string.IsNullOrEmpty(viewModel.MinColourTemperature) ? DcaConfiguration.MinColourTemperatureValue : int.Parse(viewModel.MinColourTemperature);
            var max = string.IsNullOrEmpty(viewModel.MaxColourTemperature) ? DcaConfiguration.MaxColourTemperatureValue : int.Parse(viewModel.MaxColourTemperature);
            GetColourTemperature(func, int.Parse(viewModel.OfflineColourTemperature), min, max);
        }
        //色温曲线-最大色温值
        private void MaxColourTemperatureBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<string, Color> func = (v, color) =>
            {
                viewModel.MaxColourTemperature = v;
                viewModel.MaxColourTemperatureBackground = color.ToString();
            };
            // The curve maximum is limited by the physical min/max, not by the curve range itself.
            viewModel.MaxColourTemperature = string.IsNullOrEmpty(viewModel.MaxColourTemperature) ? "0" : viewModel.MaxColourTemperature;
            var min = string.IsNullOrEmpty(viewModel.MinPhyColourTemperature) ? DcaConfiguration.MinColourTemperatureValue : int.Parse(viewModel.MinPhyColourTemperature);
            var max = string.IsNullOrEmpty(viewModel.MaxPhyColourTemperature) ? DcaConfiguration.MaxColourTemperatureValue : int.Parse(viewModel.MaxPhyColourTemperature);
            GetColourTemperature(func, int.Parse(viewModel.MaxColourTemperature), min, max);
        }
        //色温曲线-最小色温值
        private void MinColourTemperatureBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<string, Color> func = (v, color) =>
            {
                viewModel.MinColourTemperature = v;
                viewModel.MinColourTemperatureBackground = color.ToString();
            };
            // The curve minimum is also limited by the physical min/max.
            viewModel.MinColourTemperature = string.IsNullOrEmpty(viewModel.MinColourTemperature) ? "0" : viewModel.MinColourTemperature;
            var min = string.IsNullOrEmpty(viewModel.MinPhyColourTemperature) ? DcaConfiguration.MinColourTemperatureValue : int.Parse(viewModel.MinPhyColourTemperature);
            var max = string.IsNullOrEmpty(viewModel.MaxPhyColourTemperature) ? DcaConfiguration.MaxColourTemperatureValue : int.Parse(viewModel.MaxPhyColourTemperature);
            GetColourTemperature(func, int.Parse(viewModel.MinColourTemperature), min, max);
        }

        private void MaxPhyColourTemperatureBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<string, Color> func = (v, color) =>
            {
                viewModel.MaxPhyColourTemperature = v;
                viewModel.MaxPhyColourTemperatureBackground = color.ToString();
            };
            // Physical limits always use the fixed global range. Each level constrains the one
            // below: the global range bounds the physical values, which bound the curve values,
            // which bound the setpoints.
            viewModel.MaxPhyColourTemperature = string.IsNullOrEmpty(viewModel.MaxPhyColourTemperature) ? "0" : viewModel.MaxPhyColourTemperature;
            var min = DcaConfiguration.MinColourTemperatureValue;
            var max = DcaConfiguration.MaxColourTemperatureValue;
            GetColourTemperature(func, int.Parse(viewModel.MaxPhyColourTemperature), min, max);
        }

        private void MinPhyColourTemperatureBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<string, Color> func = (v, color) =>
            {
                viewModel.MinPhyColourTemperature = v;
                viewModel.MinPhyColourTemperatureBackground = color.ToString();

            };
            // Same fixed global range, for the physical minimum.
            viewModel.MinPhyColourTemperature = string.IsNullOrEmpty(viewModel.MinPhyColourTemperature) ? "0" : viewModel.MinPhyColourTemperature;
            var min = DcaConfiguration.MinColourTemperatureValue;
            var max = DcaConfiguration.MaxColourTemperatureValue;
            GetColourTemperature(func, int.Parse(viewModel.MinPhyColourTemperature), min, max);
        }
        //场景-色温点击更新
        private void ColorTempeButton_Click(object sender, RoutedEventArgs e)
        {
            var temperature = 0;
            Button button = (Button)sender;
            // The Tag holds the scene number. It picks out this row's value text and swatch by
            // name inside the parent panel.
            string tag = button.Tag.ToString();
            WrapPanel rowPanel = button.Parent as WrapPanel;
            // When the dialog reports a value, it updates only this scene's "nnnnK" text and
            // swatch colour.
            Action<string, Color> func = (v, color) =>
            {
                foreach (UIElement element in rowPanel.Children)
                {
                    if (element is TextBlock textBlock)
                    {
                        if (textBlock.Name == "SceneColorTempeValue" + tag)
                        {
                            textBlock.Text = v + "K" ;
                            temperature = int.Parse(v);
                        }
                    }
                    else if (element is Button btn)
                    {
                        if (btn.Name == "SceneColorTempeColour" + tag)
                        {
                            btn.Background = new SolidColorBrush(color);
                        }
                    }
                }
            };
            foreach (UIElement element in rowPanel.Children)
            {
                if (element is TextBlock textBlock)
                {
                    if (textBlock.Name == "SceneColorTempeValue" + tag)
                    {
                        // "3300K" splits to "3300". Text that does not parse leaves temperature at
                        // 0, which becomes the dialog's starting value.
                        int.TryParse(textBlock.Text.Split('K')[0], out temperature);
                    }
                }
            }
            // Scenes are limited to the device's min/max curve range, or the global defaults when
            // those are empty.
            var min = string.IsNullOrEmpty(viewModel.MinColourTemperature) ? DcaConfiguration.MinColourTemperatureValue : int.Parse(viewModel.MinColourTemperature);
            var max = string.IsNullOrEmpty(viewModel.MaxColourTemperature) ? DcaConfiguration.MaxColourTemperatureValue : int.Parse(viewModel.MaxColourTemperature);
            GetColourTemperature(func, temperature, min, max);
        }


        private void CloseDeviceDetail_Click(object sender, RoutedEventArgs e)
        {
            // Hides the page, navigates back, and drops the back entry and content.
            this.Visibility = Visibility.Collapsed;
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
                NavigationService.RemoveBackEntry();
                NavigationService.Content = null;
            }

            // Collects scenes and then writes the view model, groups and scenes into the cache, so
            // edits stay in the cache even when they were never sent.
            FindChildControls(ScenarioConfigGrid);
            CommonMethod.ViewModelUpdateCacheModel(viewModel, Groups.ToList(), Scenes);  
        }

        private void OpenControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // Switch key "swh" with value "1"; the close button sends "0".
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "1");
        }

        private void CloseControlBtn_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "0");
        }
        private void BrightnessControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // The combo index is sent as the brightness percent.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "bt", $"{BrightnessControlComb.SelectedIndex}");
        }

        private void ColourControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each RGB component is preceded by '|', so the value starts with a separator.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rgb", $"|{viewModel.ColourControlModel.ColorR}|{viewModel.ColourControlModel.ColorG}|{viewModel.ColourControlModel.ColorB}");
        }

        private void ColourTemperatureControlSendBtn_Click(object sender, RoutedEventArgs e)
        {
            // Sends an empty value if no temperature has been picked.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "ct", $"{viewModel.ColourTemperatureControl??""}");
        }

        private void AdjustControlUp_Click(object sender, RoutedEventArgs e)
        {
            // The up, down and stop buttons send "0", "1" and "2" under key "rc".
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rc", "0");
        }

        private void AdjustControlDown_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rc", "1");
        }

        private void AdjustControlStop_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rc", "2");
        }

        private void DeviceAddress_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null)
            {
                // Later commands target the address produced by AddressOffset from the typed text,
                // not the text itself.
                adr = CommonMethod.AddressOffset(textbox.Text);
            }
        }

        private void QueryDimmingCurve_Click(object sender, RoutedEventArgs e)
        {
            // The reply arrives through delegateDeviceDimmingCurve, which parses it into
            // viewModel.DimmingCurve.
            sendDeviceManage.AskDimmingCurve(chl, adr, viewModel.DeviceType);
        }

        private void SetDimmingCurve_Click(object sender, RoutedEventArgs e)
        {
            // The selected index is the curve value. It is stored locally before sending, so the
            // UI shows it even without a reply.
            var val = DimmingCurveComb.SelectedIndex;
            viewModel.DimmingCurve = val;
            sendDeviceManage.SetDimmingCurve(chl, adr, viewModel.DeviceType, $"{val}");
        }
    }
}
