/*
 * Shows and edits the settings of one XY-colour device on a WPF page, and sends control and
 * configuration commands for it. The constructor copies the device model into a view model, turns
 * the stored open and offline colours into hex for display, and registers callbacks on the static
 * receive delegates so device replies update this page. It then builds the group buttons and a
 * 16-slot scene grid in code. Group membership lives in the static Groups collection. Scene state
 * lives only in named controls until FindChildControls copies it into Scenes, which happens before
 * a send or on close.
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
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DaliGatewayConfiguration.Views.DeviceDetail
{
    /// <summary>
    /// XY类型详情
    /// </summary>
    public partial class DeviceXyDetail : Page
    {
        /// <summary>
        /// Channel and address used by every command this page sends; adr is replaced whenever the
        /// address text box loses focus.
        /// </summary>
        private string chl;
        private string adr;
        /// <summary>
        /// Static, so it is shared by every instance, and each new page overwrites it; the
        /// registered reply callbacks and all handlers read whichever instance was assigned last.
        /// </summary>
        public static DeviceDetailViewModel viewModel;
        /// <summary>
        /// Holds the group numbers of the groups the device belongs to, as zero-based strings that
        /// match each group button's Tag; LoadDeviceDetailUi replaces it with a new collection.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<string> Groups = new System.Collections.ObjectModel.ObservableCollection<string>();
        /// <summary>
        /// Filled by FindChildControls with one entry per scene number; entries stay between calls
        /// on the same page, so later harvests update them in place instead of adding duplicates.
        /// </summary>
        private List<DeviceSceneModel> Scenes = new List<DeviceSceneModel>();
        private readonly ISendDeviceManage sendDeviceManage;
        public DeviceXyDetail(DeviceInfoModel deviceInfo)
        {
            sendDeviceManage = new SendDeviceManage();
            InitializeComponent();
            // The serialize/deserialize round trip builds a new DeviceDetailViewModel from the
            // properties whose names match those of deviceInfo.
            var serializer = new JavaScriptSerializer();
            string json = serializer.Serialize(deviceInfo);
            LogUtil.Info("【DeviceXyDetail】" + json);
            viewModel = serializer.Deserialize<DeviceDetailViewModel>(json);
            //通道颜色
            double[] colorArrayOpen = XyColor.ColourToDouble(deviceInfo.OpenColour);
            viewModel.OpenColourModel.ColorX = colorArrayOpen[0];
            viewModel.OpenColourModel.ColorY = colorArrayOpen[1];
            XyColor xyColorOpen = new XyColor(viewModel.OpenColourModel.ColorX, viewModel.OpenColourModel.ColorY);
            RgbaColor rgbColorOpen = new RgbaColor((int)xyColorOpen.R, (int)xyColorOpen.G, (int)xyColorOpen.B, 255);
            viewModel.OpenColourModel.ColorHex = rgbColorOpen.HexString;

            double[] colorArrayOff = XyColor.ColourToDouble(deviceInfo.OfflineColour);
            viewModel.OffColourModel.ColorX = colorArrayOff[0];
            viewModel.OffColourModel.ColorY = colorArrayOff[1];
            XyColor xyColorOff = new XyColor(viewModel.OffColourModel.ColorX, viewModel.OffColourModel.ColorY);
            RgbaColor rgbColorOff = new RgbaColor((int)xyColorOff.R, (int)xyColorOff.G, (int)xyColorOff.B, 255);
            viewModel.OffColourModel.ColorHex = rgbColorOff.HexString;

            chl = deviceInfo.Channel;
            adr = deviceInfo.DeviceAddress;
            this.DataContext = viewModel;
            //监听设备返回报文
            ReceiveDeviceManage.delegateDeviceConfig = new ReceiveDeviceManage.DelegateDeviceConfig(SetDeviceConfig);
            // The reply value is parsed as an integer; a non-numeric reply throws here.
            ReceiveDeviceManage.delegateDeviceDimmingCurve = (val) => { viewModel.DimmingCurve = int.Parse(val); };

            ReceiveGroupManage.delegateDeviceGroup = new ReceiveGroupManage.DelegateReceiveDeviceGroup(SetDeviceGroup);
            ReceiveSceneManage.delegateDeviceScene = new ReceiveSceneManage.DelegateReceiveDeviceScene(SetDeviceScene);

            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            // Must run after DataContext is set and the delegates are wired, because it writes
            // list sources into viewModel and builds the controls that the scene and group
            // callbacks later look up by name.
            LoadDeviceDetailUi(deviceInfo);
            viewModel.SwitchControl = LangHelper.Lang("lang2024010401");

        }
        /// <summary>
        /// 加载设备详情
        /// </summary>
        private void LoadDeviceDetailUi(DeviceInfoModel deviceInfo)
        {
            // Keys run 0..100 with no gaps, so a combo's SelectedIndex equals the percentage; the
            // rest of the page reads and writes brightness through SelectedIndex for this reason.
            Dictionary<int, string> brightnesspoc = new Dictionary<int, string>();
            for (int i = 0; i <= 100; i++)
            {
                brightnesspoc.Add(i, i.ToString() + " %");
            }
            viewModel.BrightnessControl = brightnesspoc;

            #region 分组
            var groupLabel = new Label()
            {
                VerticalAlignment = VerticalAlignment.Center,
                Content = LangHelper.Lang("lang2023113027"),
                Margin = new Thickness(5, 0, 5, 0)
            };
            this.DeviceGroupPanel.Children.Add(groupLabel);

            // Rebuilt from deviceInfo.Groups so that it matches the button colours set in the loop
            // below.
            Groups = new System.Collections.ObjectModel.ObservableCollection<string>();
            // One button per group: the label is one-based and the Tag is zero-based, so the third
            // button shows "G3" and carries Tag 2.
            for (int i = 0; i < DcaConfiguration.GroupNumber; i++)
            {
                var groupNo = deviceInfo?.Groups.FirstOrDefault(f => f == i.ToString());
                Button button = new Button()
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Content = "G" + (i + 1),
                    Tag = i,
                    MinHeight = 30,
                    MinWidth = 30,
                    Margin = new Thickness(20, 0, 0, 0),
                    Background = new SolidColorBrush(Colors.LightGray),
                };
                // The blue background is the only record of membership on the button itself;
                // ButtonGroup_Click reads the state back by comparing the background with this
                // colour.
                if (!string.IsNullOrEmpty(groupNo))
                {
                    button.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                    Groups.Add(groupNo);
                }
                button.Click += ButtonGroup_Click;

                this.DeviceGroupPanel.Children.Add(button);
            }
            #endregion

            #region 场景

            // scsno runs from 0 to 15 across 8 rows of 2 columns; for example, row j=3 with
            // index=1 gives scsno 7 in grid column 2, labelled 8.
            int scsno = 0;
            for (int j = 0; j < 8; j++)
            {
                // i is reset to 1 for each row and incremented at the end of each pass, so it
                // selects grid column 1 and then column 2.
                for (int i = 1, index = 0; index < 2; index++)
                {
                    var dSceneModel = deviceInfo?.Scenes.FirstOrDefault(f => f.No == scsno.ToString());
                    #region 场景-uniform
                    WrapPanel wrapPanelTemp = new WrapPanel()
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                    };
                    // SetDeviceScene and FindChildControls locate controls by these name prefixes
                    // plus the scene number, so renaming any prefix breaks both.
                    wrapPanelTemp.Name = "SceneWrapPanelTempe" + scsno;
                    Grid.SetRow(wrapPanelTemp, j);
                    Grid.SetColumn(wrapPanelTemp, i);
                    CheckBox checkBox = new CheckBox()
                    {
                        Tag = scsno,
                        Name = "SceneCheckBox" + scsno,
                        VerticalAlignment = VerticalAlignment.Center,
                    };
                    // Only IsEnabled == 1 ticks the box; a missing scene or any other value leaves
                    // it unticked.
                    if (dSceneModel?.IsEnabled == 1)
                    {
                        checkBox.IsChecked = true;
                    }
                    wrapPanelTemp.Children.Add(checkBox);
                    Label scsnolabel = new Label()
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        Content = scsno + 1,
                        Width = 30,
                    };
                    wrapPanelTemp.Children.Add(scsnolabel);

                    ComboBox scbrightness = new ComboBox()
                    {
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = 75,
                        Height = 25,
                        Name = "SceneBrightness" + scsno,
                        Tag = scsno,
                        ItemsSource = brightnesspoc,
                        DisplayMemberPath = "Value",
                        SelectedIndex = 0,
                    };
                    // The stored brightness is applied only to enabled scenes, and is used
                    // directly as the index because index equals percent.
                    if (!string.IsNullOrEmpty(dSceneModel?.Brightness) && dSceneModel?.IsEnabled == 1)
                    {
                        scbrightness.SelectedIndex = int.Parse(dSceneModel?.Brightness);
                    }
                    wrapPanelTemp.Children.Add(scbrightness);

                    Button scbutton = new Button()
                    {
                        Height = 25,
                        Width = 25,
                        Margin = new Thickness(2),
                        Tag = scsno,
                        Name = "SceneButtonColor" + scsno,
                    };
                    scbutton.Click += ColorButton_Click;
                    // The cached ColourX and ColourY are decimal strings already in x/y form, so
                    // they are not divided by XyConvertValue the way values received from the
                    // device are.
                    if (!string.IsNullOrEmpty(dSceneModel?.ColourX) && dSceneModel?.IsEnabled == 1)
                    {
                        XyColor xyColor = new XyColor(double.Parse(dSceneModel?.ColourX), double.Parse(dSceneModel?.ColourY));
                        RgbaColor rgbaColor = new RgbaColor((int)xyColor.R, (int)xyColor.G, (int)xyColor.B, 255);
                        scbutton.Background = rgbaColor.SolidColorBrush;
                    }
                    wrapPanelTemp.Children.Add(scbutton);

                    var textBlock = new TextBlock()
                    {
                        Text = "",
                        Name = "SceneTextBlockColour" + scsno,
                        Tag = scsno,
                        VerticalAlignment = VerticalAlignment.Center,
                        Width = 120,
                    };

                    if (!string.IsNullOrEmpty(dSceneModel?.ColourX) && dSceneModel?.IsEnabled == 1)
                    {
                        // This "X:..;Y:..;" text is what FindChildControls parses back into
                        // ColourX and ColourY, so its format must stay in step with that parser.
                        textBlock.Text = string.Format("X:{0};Y:{1};", double.Parse(dSceneModel?.ColourX), double.Parse(dSceneModel?.ColourY));
                    }
                    wrapPanelTemp.Children.Add(textBlock);

                    this.ScenarioConfigGrid.Children.Add(wrapPanelTemp);
                    #endregion

                    i++;
                    scsno++;
                }
            }

            #endregion
            // Power-on and power-fail lists come from CommonMap, while the max, min and live
            // brightness combos share the 0..100 percent map.
            this.PowerOnBrightnessComb.ItemsSource = CommonMap.PowerOnBrightness();

            this.MaxBrightnessComb.ItemsSource = brightnesspoc;
            this.MinBrightnessComb.ItemsSource = brightnesspoc;

            this.PowerOffBrightnessComb.ItemsSource = CommonMap.PowerFailBrightness();

            this.BrightnessControlComb.ItemsSource = brightnesspoc;

            this.FadeTimeComb.ItemsSource = CommonMap.FadeTime;
            this.DimmingCurveComb.ItemsSource = CommonMap.DimmingCurve;
        }

        /// <summary>
        /// Toggles group membership for the clicked button, but only allows joining a group whose
        /// type in the global group list matches this device's colour type.
        /// </summary>
        private void ButtonGroup_Click(object sender, RoutedEventArgs e)
        {
            var obj = sender as Button;
            var etsGroup = GlobalDataModel.EtsGroupList.FirstOrDefault(f => f.GroupNo == obj.Tag?.ToString());
            // This branch also runs when the group is not found in EtsGroupList, because
            // etsGroup?.Type is then null. In that case the user may leave the group but gets a
            // warning when trying to join it.
            if (etsGroup?.Type != viewModel.ColourType)
            {
                // Membership is read from the button colour by comparing brush strings, so this
                // relies on the exact colours set in LoadDeviceDetailUi and SetDeviceGroup.
                if (obj.Background.ToString() == new SolidColorBrush(Colors.DeepSkyBlue).ToString())
                {
                    obj.Background = new SolidColorBrush(Colors.LightGray);
                    Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == obj.Tag.ToString()));
                }
                else
                {
                    MessageBoxHelper.Warn(LangHelper.Lang("lang2024052702"));
                }
                return;
            }
            if (obj.Background.ToString() == new SolidColorBrush(Colors.DeepSkyBlue).ToString())
            {
                obj.Background = new SolidColorBrush(Colors.LightGray);
                Groups.Remove(Groups.FirstOrDefault(f => f.ToString() == obj.Tag.ToString()));
            }
            else
            {
                obj.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                // Adds the zero-based Tag, keeping Groups in the same form that SetDeviceGroup and
                // SendAllBtn_Click use.
                Groups.Add(obj.Tag.ToString());
            }
        }

        /// <summary>
        /// 设置通道颜色
        /// </summary>
        public void SetDeviceConfig(DeviceInfoModel model)
        {
            // Replies for any other colour type are ignored, so a reply meant for a different kind
            // of detail page does not overwrite this one.
            if (model.ColourType != DeviceTypeEnum.XY)
                return;

            viewModel.PowerOnBrightness = model.PowerOnBrightness;
            viewModel.PowerOffBrightness = model.PowerOffBrightness;
            viewModel.OpenColour = model.OpenColour;
            // The colour arrives as "X:..;Y:.."; after the split, each part keeps only the text
            // after the colon, so "X:123" yields 123.
            var array = SplitHelper.DataFrameSplit(model.OpenColour);
            viewModel.OpenColourModel.ColorX = double.Parse(array[0].Split(':')[1]);
            viewModel.OpenColourModel.ColorY = double.Parse(array[1].Split(':')[1]);

            viewModel.OfflineColour = model.OfflineColour;
            array = SplitHelper.DataFrameSplit(model.OfflineColour);
            viewModel.OffColourModel.ColorX = double.Parse(array[0].Split(':')[1]);
            viewModel.OffColourModel.ColorY = double.Parse(array[1].Split(':')[1]);

            viewModel.FadeTime = model.FadeTime;
            viewModel.MinPhysicalBrightness = model.MinPhysicalBrightness;
            viewModel.MaxBrightness = model.MaxBrightness;
            viewModel.MinBrightness = model.MinBrightness;

            viewModel.EcgName = model.EcgName;
        }
        /// <summary>
        /// 设置分组
        /// </summary>
        public void SetDeviceGroup(string groups)
        {
            // Replies can arrive off the UI thread, so the button updates are marshalled through
            // the dispatcher, and the caller blocks until they finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var children = this.DeviceGroupPanel.Children;
                // The reply lists group numbers separated by '|'; for example "0|3" marks the
                // buttons tagged 0 and 3, shown as G1 and G4.
                var groupArray = groups.Split('|');

                foreach (var obj in children)
                {
                    var button = obj as Button;
                    // The panel also holds the leading Label, which is skipped.
                    if (button == null)
                        continue;
                    // Each button is first reset to grey and removed from Groups, so any group
                    // missing from the reply ends up deselected.
                    button.Background = new SolidColorBrush(Colors.LightGray);
                    Groups.Remove(button.Tag.ToString());
                    foreach (var item in groupArray)
                    {
                        if (item == button.Tag.ToString())
                        {
                            button.Background = new SolidColorBrush(Colors.DeepSkyBlue);
                            // The duplicate check prevents the same group number from being added
                            // twice when it is listed more than once.
                            if (!Groups.Any(e => e == item))
                            {
                                Groups.Add(button.Tag.ToString());
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 设置场景
        /// </summary>
        public void SetDeviceScene(string scenes)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var children = this.ScenarioConfigGrid.Children;
                // Scenes are separated by '*', fields by ';', and key=value pairs by ','. Empty
                // scene chunks and fields with fewer than two pairs are skipped.
                var scenesArray = scenes.Split('*');
                string scsno = "";
                string chal = "";
                // This local adr hides the adr field; it holds the address from the reply and is
                // used only to find the cached device.
                string adr = "";
                string cft = "";//1为uniform，2为xy，0为tunableWhite
                string xy = "";
                string bt = "";
                string enb = "";

                foreach (var scene in scenesArray)
                {
                    if (string.IsNullOrEmpty(scene))
                        continue;
                    var parameters = scene.Split(';');

                    foreach (var param in parameters)
                    {
                        var paramArr = param.Split(',');
                        if (paramArr.Length < 2) { continue; }
                        // xy and bt are cleared for each field, but scsno, chal, adr, cft and enb
                        // carry over from earlier fields. A field that omits them reuses the
                        // previous values.
                        xy = bt = "";
                        foreach (var item in paramArr)
                        {
                            var kv = item.Split('=');

                            switch (kv[0])
                            {
                                case "scsno": { scsno = kv[1]; break; }
                                case "chal": { chal = kv[1]; break; }
                                case "adr": { adr = kv[1]; break; }
                                case "cft":
                                    {
                                        cft = kv[1];
                                        break;
                                    }
                                case "enb":
                                    {
                                        // The checkbox is found using the scsno read so far, so
                                        // "scsno" must come before "enb" in the reply; an unknown
                                        // scene number makes checkbox null and the assignment
                                        // throws.
                                        var wrapNo = "SceneWrapPanelTempe" + scsno;
                                        var wrap = children.OfType<WrapPanel>().FirstOrDefault(b => b.Name == wrapNo);
                                        var check = "SceneCheckBox" + scsno;
                                        var checkbox = wrap?.Children?.OfType<CheckBox>()?.FirstOrDefault(b => b.Name == check);
                                        checkbox.IsChecked = int.Parse(kv[1]) == 1;
                                        enb = kv[1];
                                        break;
                                    }
                                case "xy":
                                    {
                                        xy = kv[1];
                                        break;
                                    }
                                case "bt":
                                    {
                                        bt = kv[1];
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        //UI
                        var scenePanelName = "SceneWrapPanelTempe" + scsno;
                        var scenePanel = children.OfType<WrapPanel>().FirstOrDefault(b => b.Name == scenePanelName);

                        var brightness = "SceneBrightness" + scsno;
                        var brightnessCombo = scenePanel?.Children.OfType<ComboBox>().FirstOrDefault(b => b.Name == brightness);
                        // Brightness, colour text and colour button are reset first, so a disabled
                        // scene or one without values shows brightness 0, "X:0;Y:0" and grey.
                        brightnessCombo.SelectedIndex = 0;
                        if (!string.IsNullOrEmpty(bt) && enb == "1")
                        {
                            brightnessCombo.SelectedIndex = int.Parse(bt);
                        }

                        var controlName = "SceneTextBlockColour" + scsno;
                        var colourText = scenePanel?.Children.OfType<TextBlock>().FirstOrDefault(b => b.Name == controlName);
                        colourText.Text = "X:0;Y:0";

                        controlName = "SceneButtonColor" + scsno;
                        var colourButton = scenePanel?.Children.OfType<Button>().FirstOrDefault(b => b.Name == controlName);
                        colourButton.Background = new SolidColorBrush(Color.FromRgb(221, 221, 221));

                        if (!string.IsNullOrEmpty(xy) && enb == "1")
                        {
                            // Indices 1 and 2 hold the scaled x and y values; dividing by
                            // XyConvertValue undoes the multiplication applied when colours are
                            // sent.
                            var xyArray = SplitHelper.ArraySplit(xy);
                            colourText.Text = string.Format("X:{0};Y:{1};", double.Parse(xyArray[1]) / DcaConfiguration.XyConvertValue, double.Parse(xyArray[2]) / DcaConfiguration.XyConvertValue);
                            XyColor xyColor = new XyColor(double.Parse(xyArray[1]) / DcaConfiguration.XyConvertValue, double.Parse(xyArray[2]) / DcaConfiguration.XyConvertValue);
                            RgbaColor rgbaColor = new RgbaColor((int)xyColor.R, (int)xyColor.G, (int)xyColor.B, 255);
                            colourButton.Background = rgbaColor.SolidColorBrush;
                        }

                        ///更新配置文件集合
                        var dev = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == adr);
                        // If no cached device matches the reply's channel and address, only the UI
                        // is updated.
                        if (dev == null)
                            continue;

                        var dSceneModel = dev.Scenes.FirstOrDefault(f => f.No == scsno);
                        var scInfo = SplitHelper.ArraySplit(xy);
                        string save = "";
                        // A scene missing from the cache is created here and added only after its
                        // fields are filled in, which is why save records its number.
                        if (dSceneModel == null)
                        {
                            dSceneModel = new DeviceSceneModel { No = scsno };
                            save = scsno;
                        }
                        // The colour is written only when xy split into at least three parts;
                        // otherwise any earlier cached colour is kept.
                        if (scInfo.Length > 2)
                        {
                            dSceneModel.ColourX = (double.Parse(scInfo[1]) / DcaConfiguration.XyConvertValue).ToString();
                            dSceneModel.ColourY = (double.Parse(scInfo[2]) / DcaConfiguration.XyConvertValue).ToString();
                        }
                        // enb must be numeric here; a field with no enb value throws.
                        dSceneModel.IsEnabled = int.Parse(enb);
                        dSceneModel.Brightness = bt;
                        if (!string.IsNullOrEmpty(save))
                        {
                            dev.Scenes.Add(dSceneModel);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 查询设备配置
        /// </summary>
        private void DeviceInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.ReadDeviceConfigInfo(chl, adr, viewModel.DeviceType, viewModel.ColourType);
        }

        /// <summary>
        /// 设备配置 发送
        /// </summary>
        private void SendAllBtn_Click(object sender, RoutedEventArgs e)
        {
            var devModel = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == viewModel.Channel && f.DeviceAddress == viewModel.DeviceAddress);
            if (devModel == null)
                return;
            DeviceInfoModel model = new DeviceInfoModel();
            // Cloning keeps the cached entry unchanged while the copy is overwritten with edited
            // values.
            model = devModel.Clone();
            model.Channel = chl.ToString();
            model.DeviceAddress = viewModel.DeviceAddress;
            model.DeviceType = viewModel.DeviceType;
            model.ColourType = viewModel.ColourType.StringToEnum();
            model.PowerOnBrightness = this.PowerOnBrightnessComb.SelectedValue?.ToString();
            model.PowerOffBrightness = this.PowerOffBrightnessComb.SelectedValue?.ToString();
            // Colours are scaled by XyConvertValue and truncated to integers, so an x of 0.3127 is
            // sent as (int)(0.3127 × XyConvertValue).
            model.OpenColour = string.Format("X:{0};Y:{1}", (int)(viewModel.OpenColourModel.ColorX * DcaConfiguration.XyConvertValue), (int)(viewModel.OpenColourModel.ColorY * DcaConfiguration.XyConvertValue));
            model.OfflineColour = string.Format("X:{0};Y:{1}", (int)(viewModel.OffColourModel.ColorX * DcaConfiguration.XyConvertValue), (int)(viewModel.OffColourModel.ColorY * DcaConfiguration.XyConvertValue));
            // The fade time is sent as the list position, not the item's value.
            model.FadeTime = this.FadeTimeComb.SelectedIndex.ToString();
            model.MaxBrightness = this.MaxBrightnessComb.SelectedValue?.ToString();
            model.MinBrightness = this.MinBrightnessComb.SelectedValue?.ToString();
            model.Enable = "1";

            //寻卡改变发送地址
            string addr = sendDeviceManage.AddressCardChange(chl, adr, model.DeviceAddress);
            if (string.IsNullOrEmpty(addr))
                return;

            model.DeviceAddress = addr;

            //Groups
            model.Groups = Groups.ToList();

            //场景
            FindChildControls(ScenarioConfigGrid);
            model.Scenes = Scenes;

            sendDeviceManage.SetDeviceConfig(model, false);
        }
        /// <summary>
        /// Walks the visual tree below parent and copies each scene's checkbox, brightness and
        /// colour text into Scenes, matching entries on the control's Tag.
        /// </summary>
        private void FindChildControls(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                FrameworkElement fe = child as FrameworkElement;
                if (fe != null)
                {
                    if (fe != null)
                    {
                        // The checkbox branch is the only one that creates a scene entry. The
                        // brightness and text branches depend on it having run first, which holds
                        // because the checkbox is the first child added to each scene panel.
                        if (fe.Name.Contains("SceneCheckBox"))
                        {
                            var childobj = fe as CheckBox;
                            var dSceneModel = Scenes.FirstOrDefault(f => f.No == childobj.Tag?.ToString());
                            if (dSceneModel == null)
                            {
                                dSceneModel = new DeviceSceneModel { No = childobj.Tag?.ToString() };
                                Scenes.Add(dSceneModel);
                            }
                            dSceneModel.IsEnabled = childobj.IsChecked.Value ? 1 : 0;
                        }
                        else if (fe.Name.Contains("SceneBrightness"))
                        {
                            var childobj = fe as ComboBox;
                            var dSceneModel = Scenes.FirstOrDefault(f => f.No == childobj.Tag?.ToString());
                            // SelectedIndex is stored as the brightness, which equals the
                            // percentage.
                            dSceneModel.Brightness = childobj.SelectedIndex.ToString();
                        }
                        else if (fe.Name.Contains("SceneTextBlockColour"))
                        {
                            var childobj = fe as TextBlock;
                            var dSceneModel = Scenes.FirstOrDefault(f => f.No == childobj.Tag?.ToString());
                            // Text like "X:0.3;Y:0.4;" splits into "X:0.3" and "Y:0.4", and the
                            // part after each colon is stored. Text with fewer than two parts
                            // leaves the colour unchanged.
                            string[] colorArray = SplitHelper.DataFrameSplit(childobj.Text);
                            if (colorArray.Length > 1)
                            {
                                dSceneModel.ColourX = colorArray[0].Split(':')[1];
                                dSceneModel.ColourY = colorArray[1].Split(':')[1];
                            }
                        }
                        // Recursion continues only into unnamed containers and scene panels, which
                        // keeps the search to the scene grid's rows.
                        if (string.IsNullOrEmpty(fe.Name) || fe.Name.Contains("SceneWrapPanelTempe"))
                        {
                            FindChildControls(child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 颜色选择器
        /// </summary>
        private void GetColor(Action<ColourModel> func, ColourModel colour)
        {
            ShowDialogModel showDialogModel = new ShowDialogModel
            {
                IsVisibility = Visibility.Collapsed,
                Chl = chl,
                Adr = adr,
                DeviceType = (DeviceTypeEnum)int.Parse(viewModel.ColourType),
                LastTimeColourVal = colour,
            };
            ColorPickerXY colorPickerUniform = new ColorPickerXY(showDialogModel);
            colorPickerUniform.colorValueChanged += (ColourModel color) =>
            {
                func(color);
            };

            Window wnd = new Window
            {
                Content = colorPickerUniform,
                Width = 350,
                Height = 300,
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                Icon = null,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            wnd.ShowDialog();
        }
        private void ColourControlModelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Stores the chosen colour only; ColourControlBtn_Click sends it later.
            Action<ColourModel> action = (colourModel) =>
            {
                viewModel.ColourControlModel = colourModel;
            };
            GetColor(action, viewModel.ColourControlModel);
        }
        private void OpenColourBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<ColourModel> action = (colourModel) =>
            {
                //颜色改变
                viewModel.OpenColourModel = colourModel;
                // OpenColour is set to the unscaled x/y text here, while SendAllBtn_Click builds
                // the scaled form again from OpenColourModel.
                viewModel.OpenColour = string.Format("X:{0};Y:{1}", viewModel.OpenColourModel.ColorX, viewModel.OpenColourModel.ColorY);
            };
            GetColor(action, viewModel.OpenColourModel);
        }
        private void OffLineColourBtn_Click(object sender, RoutedEventArgs e)
        {
            Action<ColourModel> action = (colourModel) =>
            {
                //颜色改变
                viewModel.OffColourModel = colourModel;
                viewModel.OfflineColour = string.Format("X:{0};Y:{1}", viewModel.OffColourModel.ColorX, viewModel.OffColourModel.ColorY);
            };
            GetColor(action, viewModel.OffColourModel);
        }
        private void ColorButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts from an empty ColourModel, so the picker opens with no previous value for a
            // scene colour.
            ColourModel chosenColour = new ColourModel();
            Action<ColourModel> action = (colourModel) =>
            {
                chosenColour = colourModel;

                // The clicked button and its scene panel are reached through the closure, so the
                // text and swatch update while the dialog is still open.
                Button btn = (Button)sender;
                string tag = btn.Tag.ToString();
                var parentPanel = btn.Parent as WrapPanel;

                foreach (var control in parentPanel.Children)
                {
                    var texts = control as TextBlock;
                    if (texts == null)
                        continue;
                    if (texts.Name == "SceneTextBlockColour" + tag)
                    {
                        texts.Text = string.Format("X:{0};Y:{1}", colourModel.ColorX, colourModel.ColorY);
                    }

                    // Runs for each TextBlock in the panel; each scene panel has a single
                    // TextBlock, so the swatch is set once for each reported colour.
                    XyColor xyColor = new XyColor(colourModel.ColorX, colourModel.ColorY);
                    RgbaColor rgbaColor = new RgbaColor((int)xyColor.R, (int)xyColor.G, (int)xyColor.B, 255);
                    btn.Background = rgbaColor.SolidColorBrush;
                }
            };
            GetColor(action, chosenColour);

        }

        /// <summary>
        /// Hides the page, navigates back and removes that back entry, then saves the edited view
        /// model, groups and scenes into the cache.
        /// </summary>
        private void CloseDeviceDetail_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
                NavigationService.RemoveBackEntry();
                NavigationService.Content = null;
            }

            // The scene controls are harvested again so the cache gets the current scene state
            // even if nothing was sent.
            FindChildControls(ScenarioConfigGrid);
            CommonMethod.ViewModelUpdateCacheModel(viewModel, Groups.ToList(), Scenes);
        }
        private void OpenControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // "swh" with 1 switches the device on; the close handler below sends 0.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "1");
        }
        private void CloseControlBtn_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "swh", "0");
        }
        private void BrightnessControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // The selected index is sent as the brightness percentage.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "bt", string.Format("{0}", this.BrightnessControlComb.SelectedIndex));
        }

        private void ColourControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // Sent as "|x|y" with both values scaled by XyConvertValue and truncated, the same
            // form SetDeviceScene decodes.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "xy", string.Format("|{0}|{1}", (int)(viewModel.ColourControlModel.ColorX * DcaConfiguration.XyConvertValue), (int)(viewModel.ColourControlModel.ColorY * DcaConfiguration.XyConvertValue)));
        }

        #region 调光调色
        private void AdjustControlUp_Click(object sender, RoutedEventArgs e)
        {
            // "rc" with 0 adjusts up; the down handler sends 1.
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rc", "0");

        }
        private void AdjustControlDown_Click(object sender, RoutedEventArgs e)
        {
            sendDeviceManage.DeviceControl(chl, adr, viewModel.ColourType, "rc", "1");
        }
        #endregion

        private void DeviceAddress_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox != null)
            {
                // The typed address is converted by AddressOffset and becomes the target of every
                // later command from this page.
                adr = CommonMethod.AddressOffset(textbox.Text);
            }
        }

        #region 调光曲线
        private void QueryDimmingCurve_Click(object sender, RoutedEventArgs e)
        {
            // The reply arrives through the dimming-curve delegate set in the constructor, which
            // writes it into viewModel.DimmingCurve.
            sendDeviceManage.AskDimmingCurve(chl, adr, viewModel.DeviceType);
        }
        private void SetDimmingCurve_Click(object sender, RoutedEventArgs e)
        {
            // The list position is used as the curve mode. The view model is updated before
            // sending, without waiting for the device to confirm.
            var mode = this.DimmingCurveComb.SelectedIndex;
            viewModel.DimmingCurve = mode;

            sendDeviceManage.SetDimmingCurve(chl, adr, viewModel.DeviceType, string.Format("{0}", mode));
        }

        #endregion
    }
}
