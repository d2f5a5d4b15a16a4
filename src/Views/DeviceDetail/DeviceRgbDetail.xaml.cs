/*
 * Shows and edits the settings of one RGB or RGBW lighting device, and sends them to the device.
 * The constructor copies the incoming DeviceInfoModel into a static view model and builds the
 * group buttons and the 16 scene rows in code. It also registers static receive callbacks that
 * later refresh the config, groups, scenes and dimming curve. The shared state is the controls'
 * fixed names and tags, the static Groups list and the Scenes list. FindChildControls harvests the
 * Scenes list from the scene controls and must run before SendAllBtn_Click or
 * CloseDeviceDetail_Click read it. The control buttons send single commands through
 * ISendDeviceManage, addressed by the chl and adr fields.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Business.GroupManage;
using DaliGatewayConfiguration.Business.SceneManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Common.ColorHelper;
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
    public partial class DeviceRgbDetail : Page
    {
        #region 私有字段 方法参数---------------------------------------
        /// <summary>
        /// Channel of the device being edited. It is passed unchanged to every send call and to the
        /// colour dialog.
        /// </summary>
        private string chl;

        /// <summary>
        /// Device address used for all outgoing commands. It starts as deviceInfo.DeviceAddress and
        /// is replaced by DeviceAddress_LostFocus, so later commands go to the edited address.
        /// </summary>
        private string adr;

        #endregion

        #region 全局变量---------------------------------------

        /// <summary>
        /// Static, so the receive callbacks registered in the constructor always write into the
        /// view model of the most recently constructed page.
        /// </summary>
        public static DeviceDetailViewModel viewModel;
        /// <summary>
        /// Group numbers as strings ("0" for button G1), kept in step with the blue/grey state of
        /// the group buttons. It is static and re-created by LoadDeviceDetailUi on each
        /// construction.
        /// </summary>
        public static ObservableCollection<string> Groups = new ObservableCollection<string>();
        /// <summary>
        /// Scene settings harvested from the scene controls by FindChildControls. Entries are
        /// matched by No and updated in place, so repeated harvests do not add duplicates.
        /// </summary>
        private List<DeviceSceneModel> Scenes = new List<DeviceSceneModel>();
        private readonly ISendDeviceManage sendDeviceManage;
        #endregion

        #region	构造函数、初始化---------------------------------------
        /// <summary>
        /// Builds the view model and the UI for one device. The JSON round trip copies every
        /// property whose name and type match from DeviceInfoModel into a new
        /// DeviceDetailViewModel, detaching it from the cached model. The stored colour strings are
        /// then split into R/G/B/A/W and hex values for the colour pickers. The static receive
        /// callbacks are assigned with '=', so each construction replaces the handlers of any
        /// earlier page.
        /// </summary>
        public DeviceRgbDetail(DeviceInfoModel deviceInfo)
        {
            sendDeviceManage = new SendDeviceManage();
            InitializeComponent();
            var serializer = new JavaScriptSerializer();

            var json = serializer.Serialize(deviceInfo);
            LogUtil.Info($"【DeviceRgbDetail】{json}");
            viewModel = serializer.Deserialize<DeviceDetailViewModel>(json);

            chl = deviceInfo.Channel;
            adr = deviceInfo.DeviceAddress;
            // The null-conditional passes null to RgbaColor when the view model has no open
            // colour.
            var openColour = viewModel.OpenColour?.DataFrameSplit();
            var openColourModel = new RgbaColor(openColour);
            viewModel.OpenColourModel.ColorR = openColourModel.R;
            viewModel.OpenColourModel.ColorG = openColourModel.G;
            viewModel.OpenColourModel.ColorB = openColourModel.B;
            viewModel.OpenColourModel.ColorA = openColourModel.A;
            viewModel.OpenColourModel.ColorW = openColourModel.W;
            viewModel.OpenColourModel.ColorHex = openColourModel.HexString;

            var offColour = viewModel.OfflineColour?.DataFrameSplit();
            var offColourModel = new RgbaColor(offColour);
            viewModel.OffColourModel.ColorR = offColourModel.R;
            viewModel.OffColourModel.ColorG = offColourModel.G;
            viewModel.OffColourModel.ColorB = offColourModel.B;
            viewModel.OffColourModel.ColorA = offColourModel.A;
            viewModel.OffColourModel.ColorW = offColourModel.W;
            viewModel.OffColourModel.ColorHex = offColourModel.HexString;

            this.DataContext = viewModel;
            //设置设备配置获取的委托
            ReceiveDeviceManage.delegateDeviceConfig = SetDeviceConfig;
            // Replies to QueryDimmingCurve_Click are parsed as an int and stored as the curve
            // index.
            ReceiveDeviceManage.delegateDeviceDimmingCurve = (val) =>
            {
                viewModel.DimmingCurve = int.Parse(val);
            };
            //设置设备分组的委托
            ReceiveGroupManage.delegateDeviceGroup = SetDeviceGroup;
            //设置设备场景的委托
            ReceiveSceneManage.delegateDeviceScene = SetDeviceScene;
            // The language dictionary is merged before LoadDeviceDetailUi, so its LangHelper
            // lookups and the bound resources resolve.
            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            LoadDeviceDetailUi(deviceInfo);
            viewModel.SwitchControl = LangHelper.Lang("lang2024010401");
        }
        /// <summary>
        /// 加载设备UI界面
        /// </summary>
        private void LoadDeviceDetailUi(DeviceInfoModel deviceInfo)
        {
            // Brightness choices from 0 to 100 (101 entries) with keys equal to their index. This
            // is why SelectedIndex is read and written as the brightness value everywhere in this
            // page.
            Dictionary<int, string> dictionary = new Dictionary<int, string>();
            for (int i = 0; i <= 100; i++)
            {

                dictionary.Add(i, i + " %");
            }
            viewModel.BrightnessControl = dictionary;
            //分组
            Groups = new ObservableCollection<string>();
            // The caption label is the first child of DeviceGroupPanel. SetDeviceGroup skips it
            // because it only processes Button children.
            Label lbl = new Label();
            lbl.VerticalAlignment = VerticalAlignment.Center;
            lbl.Content = LangHelper.Lang("lang2023113027");
            lbl.Margin = new System.Windows.Thickness(5,0,5,0);
            DeviceGroupPanel.Children.Add(lbl);
            // One toggle button per group. Tag is the zero-based int index and the caption is
            // one-based, so index 0 shows "G1". A group is marked blue and added to Groups when
            // deviceInfo.Groups contains the index as a string.
            for (int i = 0; i < DcaConfiguration.GroupNumber; i++)
            {
                //已分组
                var group = deviceInfo?.Groups.FirstOrDefault(f => f == i.ToString());
                Button button = new Button();
                button.VerticalAlignment = VerticalAlignment.Center;
                button.MinHeight = 30;
                button.MinWidth = 30;
                button.Content = "G" + (i + 1).ToString();
                button.Tag = i;
                button.Margin = new System.Windows.Thickness(20, 0, 0, 0);
                if (!string.IsNullOrEmpty(group))
                {
                    button.Background = new System.Windows.Media.SolidColorBrush(Colors.DeepSkyBlue);
                    Groups.Add(group);
                }
                else
                {
                    button.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                }
                button.Click += ButtonGroup_Click;
                DeviceGroupPanel.Children.Add(button);
            }
            //场景
            int col = 0;
            // Builds 8 rows by 2 columns (grid columns 1 and 2), giving 16 scenes numbered by col
            // from 0 to 15 and labelled 1 to 16. Row 3, column 2 is col 7, shown as scene 8.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 1; j < 3; j++)
                {
                    //场景
                    var scene = deviceInfo?.Scenes.FirstOrDefault(f => f.No == col.ToString());
                    WrapPanel wrap = new WrapPanel();
                    wrap.VerticalAlignment = VerticalAlignment.Center;
                    // These name prefixes plus col are the only link between a scene number and
                    // its controls. SetDeviceScene, FindChildControls and ColorButton_Click all
                    // find the controls by these names or tags.
                    wrap.Name = "SceneWrapPanelTempe" + col.ToString();
                    System.Windows.Controls.Grid.SetRow(wrap, i);
                    System.Windows.Controls.Grid.SetColumn(wrap, j);
                    CheckBox sceneCheck = new CheckBox();
                    sceneCheck.Tag = col;
                    sceneCheck.Name = "SceneCheckBox" + col.ToString();
                    sceneCheck.VerticalAlignment = VerticalAlignment.Center;
                    if (scene?.IsEnabled == 1)
                    {
                        sceneCheck.IsChecked = true;
                    }
                    // The child order matters: CheckBox, Label, ComboBox, Button, TextBlock.
                    // FindChildControls relies on the CheckBox creating the scene entry before the
                    // ComboBox and TextBlock update it.
                    wrap.Children.Add(sceneCheck);
                    Label lab = new Label();
                    lab.VerticalAlignment = VerticalAlignment.Center;
                    lab.Content = col + 1;
                    lab.Width = 30;
                    wrap.Children.Add(lab);
                    ComboBox comb = new ComboBox();
                    comb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    comb.Width = 75;
                    comb.Height = 25;
                    comb.Name = "SceneBrightness" + col.ToString();
                    comb.Tag = col;
                    comb.ItemsSource = dictionary;
                    comb.DisplayMemberPath = "Value";
                    comb.SelectedIndex = 0;
                    // Brightness and colour are restored only for enabled scenes (IsEnabled == 1).
                    // Disabled scenes keep index 0 and an empty colour.
                    if (!string.IsNullOrEmpty(scene?.Brightness) && scene?.IsEnabled == 1)
                    {
                        comb.SelectedIndex = int.Parse(scene?.Brightness);
                    }
                    wrap.Children.Add(comb);
                    Button btnCol = new Button();
                    btnCol.Height = 25;
                    btnCol.Width = 25;
                    btnCol.Margin = new System.Windows.Thickness(2);
                    btnCol.Tag = col;
                    btnCol.Name = "SceneButtonColour" + col.ToString();
                    btnCol.Click += ColorButton_Click;
                    if (!string.IsNullOrEmpty(scene?.ColourB) && scene?.IsEnabled == 1)
                    {
                        Color color = new Color();
                        color.R = (byte)int.Parse(scene?.ColourR);
                        color.G = (byte)int.Parse(scene?.ColourG);
                        color.B = (byte)int.Parse(scene?.ColourB);
                        color.A = (byte)scene?.ColourA;
                        btnCol.Background = new System.Windows.Media.SolidColorBrush(color);
                    }
                    wrap.Children.Add(btnCol);
                    //颜色值
                    TextBlock colourText = new TextBlock();
                    colourText.Text = "";
                    colourText.Name = "SceneColour" + col.ToString();
                    colourText.Tag = col;
                    colourText.VerticalAlignment = VerticalAlignment.Center;
                    colourText.Width = 150;
                    if (!string.IsNullOrEmpty(scene?.ColourB) && scene?.IsEnabled == 1)
                    {

                        colourText.Text = CommonMethod.ColourRGB(scene?.ColourR, scene?.ColourG, scene?.ColourB);
                        // ColourType "3" is treated as RGBW and overwrites the RGB text with the
                        // four-channel form.
                        if (viewModel.ColourType == "3")
                        {
                            colourText.Text = CommonMethod.ColourRGBW(scene?.ColourR, scene?.ColourG, scene?.ColourB, scene?.ColourW);
                        }
                    }
                    wrap.Children.Add(colourText);
                    ScenarioConfigGrid.Children.Add(wrap);
                    col++;
                }
            }
            //功率
            PowerOnBrightnessComb.ItemsSource = CommonMap.PowerOnBrightness();
            // Max, min and on-demand brightness share the 0–100 dictionary. Power-on and power-off
            // use their own maps from CommonMap.
            MaxBrightnessComb.ItemsSource = dictionary;
            MinBrightnessComb.ItemsSource = dictionary;
            PowerOffBrightnessComb.ItemsSource = CommonMap.PowerFailBrightness();
            //数值控制
            BrightnessControlComb.ItemsSource = dictionary;
            //高级
            FadeTimeComb.ItemsSource = CommonMap.FadeTime;
            DimmingCurveComb.ItemsSource = CommonMap.DimmingCurve;
        }
        #endregion

        #region 事件---------------------------------------
        //组事件
        private void ButtonGroup_Click(object sender, RoutedEventArgs e)
        {
            // Toggles group membership. When the matching EtsGroupList entry's Type differs from
            // the device's ColourType (including when no entry exists), the button can only be
            // removed from the group; adding shows a warning. Otherwise it toggles freely.
            Button button = sender as Button;
            //组
            var group = GlobalDataModel.EtsGroupList.FirstOrDefault(f => f.GroupNo == button.Tag?.ToString());
            if (group?.Type != viewModel.ColourType)
            {
                // The colour state is tested by comparing the brushes' string forms, which are
                // their colour values, so any blue brush counts as "member".
                if (button.Background.ToString() == new System.Windows.Media.SolidColorBrush(Colors.DeepSkyBlue).ToString())
                {
                    button.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                    // Tag is an int and Groups holds strings, so both sides are compared as
                    // strings.
                    Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == button.Tag.ToString()));
                }
                else
                {
                    MessageBoxHelper.Warn(LangHelper.Lang("lang2024052702"));
                }
            }
            else
            {
                if (button.Background.ToString() == new System.Windows.Media.SolidColorBrush(Colors.DeepSkyBlue).ToString())
                {
                    button.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                    Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == button.Tag.ToString()));
                }
                else
                {
                    button.Background = new System.Windows.Media.SolidColorBrush(Colors.DeepSkyBlue);
                    Groups.Add(button.Tag.ToString());
                }
            }

        }
        /// <summary>
        /// 配置
        /// </summary>
        /// <param name="model"></param>
        public void SetDeviceConfig(DeviceInfoModel model)
        {
            // Applies a received device configuration to the view model, but only for RGB or RGBW
            // devices; any other colour type is ignored. As in the constructor, the open and
            // offline colour strings are split into channel values for the pickers.
            if (model.ColourType != DeviceTypeEnum.RGBW && model.ColourType != DeviceTypeEnum.RGB)
            {
                return;
            }
            viewModel.PowerOnBrightness = model.PowerOnBrightness;
            viewModel.PowerOffBrightness = model.PowerOffBrightness;
            viewModel.OpenColour = model.OpenColour;
            var openColour = model.OpenColour.DataFrameSplit();
            var openColourModel = new RgbaColor(openColour);
            viewModel.OpenColourModel.ColorR = openColourModel.R;
            viewModel.OpenColourModel.ColorG = openColourModel.G;
            viewModel.OpenColourModel.ColorB = openColourModel.B;
            viewModel.OpenColourModel.ColorA = openColourModel.A;
            viewModel.OpenColourModel.ColorW = openColourModel.W;
            viewModel.OpenColourModel.ColorHex = openColourModel.HexString;

            viewModel.OfflineColour = model.OfflineColour;
            var offColour = model.OfflineColour.DataFrameSplit();
            var offColourModel = new RgbaColor(offColour);
            viewModel.OffColourModel.ColorR = offColourModel.R;
            viewModel.OffColourModel.ColorG = offColourModel.G;
            viewModel.OffColourModel.ColorB = offColourModel.B;
            viewModel.OffColourModel.ColorA = offColourModel.A;
            viewModel.OffColourModel.ColorW = offColourModel.W;
            viewModel.OffColourModel.ColorHex = offColourModel.HexString;

            viewModel.FadeTime = model.FadeTime;
            viewModel.MinPhysicalBrightness = model.MinPhysicalBrightness;
            viewModel.MaxBrightness = model.MaxBrightness;
            viewModel.MinBrightness = model.MinBrightness;
            viewModel.EcgName = model.EcgName;
        }
        /// <summary>
        /// 获取分组
        /// </summary>
        /// <param name="groups"></param>
        public void SetDeviceGroup(string groups)
        {
            // Marshals onto the UI thread before touching controls. Groups arrive as a
            // '|'-separated list of zero-based numbers; for example, "0|3" turns G1 and G4 blue
            // and all others grey.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var wrapGroups = DeviceGroupPanel.Children;

                var groupArr = groups.Split('|');
                foreach (var item in wrapGroups)
                {
                    if (!(item is System.Windows.Controls.Button button))
                    {
                        continue;
                    }
                    // Each button is reset first, so groups missing from the new list are cleared
                    // from both the button and Groups.
                    button.Background = new System.Windows.Media.SolidColorBrush(Colors.LightGray);
                    Groups.Remove(button.Tag.ToString());
                    foreach (var item1 in groupArr)
                    {
                        if (item1 == button.Tag.ToString())
                        {
                            button.Background = new System.Windows.Media.SolidColorBrush(Colors.DeepSkyBlue);
                            // Guards against adding the same group twice if the list repeats a
                            // number.
                            if (!Groups.Any(e => e == item1))
                            {
                                Groups.Add(button.Tag.ToString());
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 获取场景
        /// </summary>
        /// <param name="scenes"></param>
        public void SetDeviceScene(string scenes)
        {
            // Parses a scene reply and updates both the scene controls and the cached device in
            // GlobalDataModel.DeviceInfoList. Frames are split by '*', sets by ';', fields by ','
            // and key from value by '='. Work runs on the UI thread through the dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // 解析数据
                var sceneChildren = ScenarioConfigGrid.Children;
                // scsno, chal, adr, cft and enb are declared outside the loops, so a set that
                // omits one of them reuses the value from the previous set. Only rgb, rgbw and
                // brightness are reset per set.
                string[] sceneFrames = scenes.Split('*');
                string scsno = "";
                string chal = "";
                // This local shadows the adr field; only the cache lookup below uses it.
                string adr = "";
                string cft = "";
                string rgb = "";
                string rgbw = "";
                string brightness = "";
                string enb = "";
                foreach (var sce in sceneFrames)
                {
                    if (string.IsNullOrEmpty(sce)) continue;
                    var sets = sce.Split(';');

                    foreach (var set in sets)
                    {
                        var items = set.Split(',');
                        // Sets with fewer than two comma-separated fields are skipped.
                        if (items.Length < 2) continue;
                        rgb = rgbw = brightness = "";
                        foreach (var item in items)
                        {
                            var data = item.Split('=');
                            switch (data[0])
                            {
                                case "scsno":
                                    scsno = data[1];
                                    break;

                                case "chal":
                                    chal = data[1];
                                    break;
                                case "adr":
                                    adr = data[1];
                                    break;
                                case "cft":
                                    cft = data[1];
                                    break;
                                case "rgb":
                                    rgb = data[1];
                                    break;
                                case "rgbw":
                                    rgbw = data[1];
                                    break;
                                case "bt":
                                    brightness = data[1];
                                    break;
                                // The checkbox is updated as soon as enb is read, using the scsno
                                // parsed so far. For that reason scsno must appear before enb
                                // within a set.
                                case "enb":
                                    {
                                        string panelName = "SceneWrapPanelTempe" + scsno;
                                        var wrapPanel = sceneChildren.OfType<WrapPanel>().FirstOrDefault(b => b.Name == panelName);
                                        string check = "SceneCheckBox" + scsno;
                                        var checkBox = wrapPanel?.Children?.OfType<CheckBox>()?.FirstOrDefault(b => b.Name == check);
                                        checkBox.IsChecked = int.Parse(data[1]) == 1;
                                        enb = data[1];
                                        break;
                                    }
                            }
                        }

                        // Brightness is applied only when the scene is enabled, and it is written
                        // as the combo index, which equals the percentage in the 0–100 dictionary.
                        if (!string.IsNullOrEmpty(brightness) && enb == "1")
                        {
                            string panelName = "SceneWrapPanelTempe" + scsno;
                            var wrapPanel = ScenarioConfigGrid.Children.OfType<WrapPanel>().FirstOrDefault(b => b.Name == panelName);
                            string controlName = "SceneBrightness" + scsno;
                            var comb = wrapPanel?.Children?.OfType<ComboBox>()?.FirstOrDefault(b => b.Name == controlName);
                            comb.SelectedIndex = int.Parse(brightness);
                        }

                        if (!string.IsNullOrEmpty(rgb) && enb == "1")
                        {
                            string panelName = "SceneWrapPanelTempe" + scsno;
                            var wrapPanel = sceneChildren.OfType<WrapPanel>().FirstOrDefault(b => b.Name == panelName);
                            string controlName = "SceneColour" + scsno;
                            var text = wrapPanel?.Children?.OfType<TextBlock>()?.FirstOrDefault(b => b.Name == controlName);
                            // Colour values are read from ArraySplit elements 1 to 3; element 0 is
                            // not used. The formatted text is then split back into channels to
                            // build the swatch brush, so text and swatch stay consistent.
                            var colourArray = rgb.ArraySplit();
                            text.Text = CommonMethod.ColourRGB(colourArray[1], colourArray[2], colourArray[3]);

                            controlName = "SceneButtonColour" + scsno;
                            var btn = wrapPanel?.Children?.OfType<Button>()?.FirstOrDefault(b => b.Name == controlName);
                            var rgbaColor = new RgbaColor(text.Text.DataFrameSplit());
                            btn.Background = new SolidColorBrush(rgbaColor.Color);
                        }
                        if (!string.IsNullOrEmpty(rgbw) && enb == "1")
                        {
                            string panelName = "SceneWrapPanelTempe" + scsno;
                            var wrapPanel = sceneChildren.OfType<WrapPanel>().FirstOrDefault(b => b.Name == panelName);
                            string controlName = "SceneColour" + scsno;
                            var text = wrapPanel?.Children?.OfType<TextBlock>()?.FirstOrDefault(b => b.Name == controlName);
                            // Same as the RGB case, with element 4 as the W channel.
                            var colourArray = rgbw.ArraySplit();
                            var rgbwText = CommonMethod.ColourRGBW(colourArray[1], colourArray[2], colourArray[3], colourArray[4]);
                            text.Text = rgbwText;

                            controlName = "SceneButtonColour" + scsno;
                            var btn = wrapPanel?.Children?.OfType<Button>()?.FirstOrDefault(b => b.Name == controlName);
                            var rgbaColor = new RgbaColor(rgbwText.DataFrameSplit());
                            btn.Background = new SolidColorBrush(rgbaColor.Color);

                        }
                        // 视图模型将数据保存于并展示
                        var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == adr);
                        if (device == null) continue;
                        var scene = device.Scenes.FirstOrDefault(f => f.No == scsno);
                        // The RGB array is preferred and the RGBW array is used only when rgb is
                        // empty. The length checks keep a short array from overwriting channels:
                        // more than 3 elements sets R/G/B, and more than 4 also sets W.
                        var colour = !string.IsNullOrEmpty(rgb) ? rgb.ArraySplit() : rgbw.ArraySplit();
                        var newScene = "";
                        if (scene == null)
                        {
                            // A new scene is filled in first and only then appended to
                            // device.Scenes, flagged by newScene.
                            scene = new DeviceSceneModel() { No = scsno };
                            newScene = scsno;
                        }
                        if (colour.Length > 3)
                        {
                            scene.ColourR = colour[1];
                            scene.ColourG = colour[2];
                            scene.ColourB = colour[3];
                        }
                        if (colour.Length > 4)
                        {
                            scene.ColourW = colour[4];
                        }
                        scene.IsEnabled = int.Parse(enb);
                        scene.Brightness = brightness;
                        if (!string.IsNullOrEmpty(newScene))
                        {
                            device.Scenes.Add(scene);
                        }
                    }
                }
            });
        }


        private void DeviceInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            // Requests the device's stored configuration using the current channel and address.
            sendDeviceManage.ReadDeviceConfigInfo(chl, adr, viewModel.DeviceType,viewModel.ColourType);
        }

        //发送所有
        private void SendAllBtn_Click(object sender, RoutedEventArgs e)
        {
            // Collects every setting on the page into a clone of the cached device and sends it.
            // Nothing is sent when the device is not in the cache or when AddressCardChange
            // returns an empty address.
            var info = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == viewModel.Channel && f.DeviceAddress == viewModel.DeviceAddress);
            if (info == null) return;
            var model = new DeviceInfoModel();
            model = info.Clone();
            model.Channel = chl.ToString();
            model.DeviceAddress = viewModel.DeviceAddress;
            model.DeviceType = viewModel.DeviceType;
            model.ColourType = (viewModel.ColourType).StringToEnum();
            model.PowerOnBrightness = PowerOnBrightnessComb.SelectedValue?.ToString();
            model.PowerOffBrightness = PowerOffBrightnessComb.SelectedValue?.ToString();
            // ColourType "2" encodes open and offline colours as RGB and "3" as RGBW. Any other
            // type keeps the cloned colour strings.
            if (int.Parse(viewModel.ColourType) == 2)
            {
                model.OpenColour = CommonMethod.ColourRGB(viewModel.OpenColourModel.ColorR, viewModel.OpenColourModel.ColorG, viewModel.OpenColourModel.ColorB);
                model.OfflineColour = CommonMethod.ColourRGB(viewModel.OffColourModel.ColorR, viewModel.OffColourModel.ColorG, viewModel.OffColourModel.ColorB);

            }
            else if (int.Parse(viewModel.ColourType) == 3)
            {
                model.OpenColour = CommonMethod.ColourRGBW(viewModel.OpenColourModel.ColorR, viewModel.OpenColourModel.ColorG, viewModel.OpenColourModel.ColorB, viewModel.OpenColourModel.ColorW);
                model.OfflineColour = model.OfflineColour = CommonMethod.ColourRGBW(viewModel.OffColourModel.ColorR, viewModel.OffColourModel.ColorG, viewModel.OffColourModel.ColorB, viewModel.OffColourModel.ColorW);

            }
            // The fade time is sent as the combo index, not as a display value.
            model.FadeTime = FadeTimeComb.SelectedIndex.ToString();
            model.MaxBrightness = MaxBrightnessComb.SelectedValue?.ToString();
            model.MinBrightness = MinBrightnessComb.SelectedValue?.ToString();
            model.Enable = "1";
            //地址卡
            var directAddress = sendDeviceManage.AddressCardChange(chl, adr, model.DeviceAddress);
            if (string.IsNullOrEmpty(directAddress)) return;
            model.DeviceAddress = directAddress;
            model.Groups = Groups.ToList();
            // The scene controls are harvested into Scenes just before the send, so the model
            // carries what is currently shown.
            FindChildControls(ScenarioConfigGrid);
            model.Scenes = Scenes;
            sendDeviceManage.SetDeviceConfig(model, false);

        }

        /// <summary>
        /// Walks the visual tree under parent and copies each scene's enabled flag, brightness
        /// index and colour text into Scenes, matched by the control's Tag. It descends only into
        /// unnamed elements and the SceneWrapPanel rows. Only controls that are realized in the
        /// visual tree are found.
        /// </summary>
        private void FindChildControls(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is FrameworkElement element)
                {
                    if (element != null)
                    {
                        // The CheckBox is the first scene control in each row, so it creates the
                        // Scenes entry that the brightness and colour branches then look up by the
                        // same Tag.
                        if (element.Name.Contains("SceneCheckBox"))
                        {
                            var obj = element as CheckBox;
                            var model = Scenes.FirstOrDefault(f => f.No == obj.Tag?.ToString());
                            if (model == null)
                            {
                                var addModel = new DeviceSceneModel()
                                {
                                    No = obj.Tag?.ToString(),
                                    IsEnabled = obj.IsChecked == true ? 1 : 0,
                                };
                                Scenes.Add(addModel);
                            }
                            else
                            {
                                model.IsEnabled = obj.IsChecked == true ? 1 : 0;
                            }
                        }
                        else if (element.Name.Contains("SceneBrightness"))
                        {
                            var obj = element as ComboBox;
                            var model = Scenes.FirstOrDefault(f => f.No == obj.Tag?.ToString());
                            model.Brightness = obj.SelectedIndex.ToString();
                        }
                        else if (element.Name.Contains("SceneColour"))
                        {
                            var obj = element as TextBlock;
                            var model = Scenes.FirstOrDefault(f => f.No == obj.Tag?.ToString());
                            // The colour text is read as ';'-separated "name:value" parts. For
                            // example, "R:255;G:0;B:10" gives R=255, G=0, B=10, and a fourth part
                            // supplies W. Empty text yields one part and leaves the colours
                            // unchanged.
                            var splitStr = obj.Text.Split(';');
                            if (splitStr.Length > 2)
                            {
                                model.ColourR = splitStr[0].Split(':')[1];
                                model.ColourG = splitStr[1].Split(':')[1];
                                model.ColourB = splitStr[2].Split(':')[1];
                            }
                            if (splitStr.Length > 3)
                            {
                                model.ColourW = splitStr[3].Split(':')[1];
                            }
                        }
                        if (string.IsNullOrEmpty(element.Name) || element.Name.Contains("SceneWrapPanel"))
                        {
                            FindChildControls(child);
                        }
                    }
                }
            }
        }
        #region 颜色
        /// <summary>
        /// Opens the colour picker as a modal window, starting from colour, and passes each picked
        /// value to func. ShowDialog blocks until the window is closed. The device type for the
        /// picker comes from ColourType parsed as an int.
        /// </summary>
        private void GetColor(Action<ColourModel> func, ColourModel colour)
        {
            ShowDialogModel dialog = new ShowDialogModel()
            {
                IsVisibility = Visibility.Collapsed,
                Chl = chl,
                Adr = adr,
                DeviceType = (DeviceTypeEnum)int.Parse(viewModel.ColourType),
                LastTimeColourVal = colour,
            };
            ColorPickerRgb colorPicker = new ColorPickerRgb(dialog);
            colorPicker.colorValueChanged += new ColorPickerRgb.ColorValueChanged(color => { func.Invoke(color); });
            System.Windows.Window window = new System.Windows.Window()
            {
                Content = colorPicker,
                Width = 350,
                Height = 300,
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                Icon = null,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Title = "",
            };
            window.ShowDialog();
        }
        //-功能区域
        private void ColourControlModelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Stores the picked colour and rebuilds the on-demand colour string. The result is RGB
            // when ColourType is 2 and RGBW when it is 3.
            Action<ColourModel> func = colour =>
                {
                    viewModel.ColourControlModel = colour;
                    if (int.Parse(viewModel.ColourType) == 2)
                    {
                        viewModel.ColourControl = CommonMethod.ColourRGB(colour.ColorR, colour.ColorG, colour.ColorB);
                    }
                    else if (int.Parse(viewModel.ColourType) == 3)
                    {
                        viewModel.ColourControl = CommonMethod.ColourRGBW(colour.ColorR, colour.ColorG, colour.ColorB, colour.ColorW);
                    }
                };
            GetColor(func, viewModel.ColourControlModel);
        }
        //-RGBW配置
        private void OpenColourBtn_Click(object sender, RoutedEventArgs e)
        {
            // Updates the colour model and string for the power-on colour, with the same RGB/RGBW
            // choice by ColourType.
            Action<ColourModel> func = colour =>
                {
                    viewModel.OpenColourModel = colour;
                    if (int.Parse(viewModel.ColourType) == 2)
                    {
                        viewModel.OpenColour = CommonMethod.ColourRGB(colour.ColorR, colour.ColorG, colour.ColorB);
                    }
                    else if (int.Parse(viewModel.ColourType) == 3)
                    {
                        viewModel.OpenColour = CommonMethod.ColourRGBW(colour.ColorR, colour.ColorG, colour.ColorB, colour.ColorW);
                    }
                };
            GetColor(func, viewModel.OpenColourModel);
        }

        private void OffLineColourBtn_Click(object sender, RoutedEventArgs e)
        {
            // Updates the colour model and string for the offline colour, with the same RGB/RGBW
            // choice by ColourType.
            Action<ColourModel> func = colour =>
                {
                    viewModel.OffColourModel = colour;
                    if (int.Parse(viewModel.ColourType) == 2)
                    {
                        viewModel.OfflineColour = CommonMethod.ColourRGB(colour.ColorR, colour.ColorG, colour.ColorB);
                    }
                    else if (int.Parse(viewModel.ColourType) == 3)
                    {
                        viewModel.OfflineColour = CommonMethod.ColourRGBW(colour.ColorR, colour.ColorG, colour.ColorB, colour.ColorW);
                    }
                };
            GetColor(func, viewModel.OffColourModel);
        }

        /// <summary>
        /// Edits one scene's colour. The picker starts from the button's current background, and
        /// the picked value is written to the row's SceneColour TextBlock and to the button's
        /// background. The TextBlock is found by the Tag shared across the row.
        /// </summary>
        private void ColorButton_Click(object sender, RoutedEventArgs e)
        {
            Color color = new Color();
            Action<ColourModel> func = colour =>
            {
                string tag = (sender as System.Windows.Controls.Button).Tag.ToString();
                //得到所有控件  
                WrapPanel panel = (sender as System.Windows.Controls.Button).Parent as WrapPanel;
                foreach (var item in panel.Children)
                {
                    if (!(item is TextBlock text))
                    {
                        continue;
                    }
                    if (text.Name == "SceneColour" + tag)
                    {
                        if (int.Parse(viewModel.ColourType) == 2)
                        {
                            text.Text = CommonMethod.ColourRGB(colour.ColorR, colour.ColorG, colour.ColorB);
                        }
                        else if (int.Parse(viewModel.ColourType) == 3)
                        {
                            text.Text = CommonMethod.ColourRGBW(colour.ColorR, colour.ColorG, colour.ColorB, colour.ColorW);
                        }
                    }
                    color.A = (byte)colour.ColorA;
                    color.B = (byte)colour.ColorB;
                    color.G = (byte)colour.ColorG;
                    color.R = (byte)colour.ColorR;
                    (sender as System.Windows.Controls.Button).Background = new SolidColorBrush(color);

                }
            };
            Button button = (Button)sender;
            SolidColorBrush solidColor = button.Background as SolidColorBrush;
            color = solidColor.Color;
            // Only A, R, G and B are copied into the starting model; W is not taken from the
            // swatch.
            ColourModel model = new ColourModel();
            model.ColorA = color.A;
            model.ColorR = color.R;
            model.ColorB = color.B;
            model.ColorG = color.G;
            GetColor(func, model);
        }

        #endregion

        /// <summary>
        /// Hides the page and navigates back, dropping the back entry and the content. It then
        /// harvests the scene controls and writes the view model, groups and scenes back to the
        /// cache.
        /// </summary>
        private void CloseDeviceDetail_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
                NavigationService.RemoveBackEntry();
                NavigationService.Content = null;
            }
            FindChildControls(ScenarioConfigGrid);
            CommonMethod.ViewModelUpdateCacheModel(viewModel, Groups.ToList(), Scenes);
        }
        #region  功能区域

        private void OpenControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each control button sends one command code with its value: "swh" with 1 or 0, "bt"
            // with the combo index, "rgb", "ct", and "rc" with 0, 1 or 2.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "1");
        }

        private void CloseControlBtn_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "0");
        }

        private void BrightnessControlBtn_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "bt", $"{BrightnessControlComb.SelectedIndex}");
        }

        private void ColourControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // The RGB command value is built as "|R|G|B" from the on-demand colour model; W is not
            // included.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rgb", $"|{viewModel.ColourControlModel.ColorR}|{viewModel.ColourControlModel.ColorG}|{viewModel.ColourControlModel.ColorB}");
        }

        private void ColourTemperatureControlSendBtn_Click(object sender, RoutedEventArgs e)
        {
            // An unset colour temperature is sent as an empty string rather than null.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "ct", viewModel.ColourTemperatureControl ?? "");
        }

        private void AdjustControlUp_Click(object sender, RoutedEventArgs e)
        {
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
            var textBox = sender as System.Windows.Controls.TextBox;
            if (textBox != null)
            {
                // Changes the address used by every later command from this page. The view model's
                // DeviceAddress is left unchanged.
                adr = CommonMethod.AddressOffset(textBox.Text);
            }
        }

        private void QueryDimmingCurve_Click(object sender, RoutedEventArgs e)
        {
            // The reply is handled by the dimming-curve callback set in the constructor.
            sendDeviceManage.AskDimmingCurve(chl, adr, viewModel.DeviceType);
        }

        private void SetDimmingCurve_Click(object sender, RoutedEventArgs e)
        {
            // The combo index is used as the curve value; it is stored in the view model and then
            // sent as text.
            var value = DimmingCurveComb.SelectedIndex;
            viewModel.DimmingCurve = value;
            sendDeviceManage.SetDimmingCurve(chl, adr, viewModel.DeviceType, $"{value}");
        }
        #endregion
        #endregion
    }
}
