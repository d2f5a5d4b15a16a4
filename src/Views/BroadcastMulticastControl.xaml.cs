/*
 * A window that sends switch, brightness, colour-temperature and colour commands to several
 * devices on the current channel at once. Choosing an entry in the group combo box fills `address`
 * with target device addresses and sets `type` from the matching ETS group. Every send handler
 * loops over `address` and calls DeviceControl with the channel, address, type, a command name and
 * a value. The colour-temperature and colour buttons open modal pickers whose change callbacks
 * store values in viewModel, and separate send buttons later read those stored values. `address`
 * starts empty, so sends do nothing until the selection handler has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using DaliGatewayConfiguration.Views.Selector;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// BroadcastMulticastControl.xaml 的交互逻辑
    /// </summary>
    public partial class BroadcastMulticastControl : Window
    {
        private readonly ISendDeviceManage sendDeviceManage;
        /// <summary>
        /// Key of the selected entry; "65" is the first combo entry, and choosing it targets every
        /// device on the channel instead of one group.
        /// </summary>
        private string broad = "65";
        /// <summary>
        /// Target addresses, rebuilt from scratch on each selection change.
        /// </summary>
        private List<string> address = new List<string>();
        /// <summary>
        /// Device type code kept as numeric text and parsed with int.Parse before each comparison
        /// with DeviceTypeEnum, so it must always hold an integer; it is "0" when no ETS group
        /// matches.
        /// </summary>
        private string type = "0";
        /// <summary>
        /// Bound as the window's DataContext; the picker callbacks write into it and the send
        /// handlers read from it.
        /// </summary>
        public ControlViewModel viewModel = new ControlViewModel();


        public BroadcastMulticastControl()
        {
            this.InitializeComponent();
            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            this.sendDeviceManage = new SendDeviceManage();
            //設備群組
            Dictionary<string, string> broadDic = new Dictionary<string, string>();
            // The "65" entry is added first so it heads the list; ETS groups whose GroupNo is
            // already a key, including "65", are skipped, because Dictionary.Add throws on a
            // duplicate key.
            broadDic.Add(broad, LangHelper.Lang("lang2024080204"));
            foreach (var item in GlobalDataModel.EtsGroupList)
            {
                if (!broadDic.ContainsKey(item.GroupNo))
                {
                    // The label is the type description plus a number one above GroupNo, e.g.
                    // GroupNo "0" gives "Group 1"; int.Parse requires GroupNo to be numeric.
                    broadDic.Add(item.GroupNo, EnumExtensions.ToDescriptionString(EnumExtensions.StringToEnum(item.Type)) + "Group " + (int.Parse(item.GroupNo) + 1).ToString());
                }
            }

            BroadMethod.ItemsSource = broadDic;
            this.BrightnessControlComb.ItemsSource = CommonMap.PowerFailBrightness();
            // Looks up the group for the initial "65" key; with no match, type stays "0" and both
            // colour sections stay hidden.
            var groupDevice = GlobalDataModel.EtsGroupList.FirstOrDefault(w => w.GroupNo == this.broad);
            if (groupDevice != null)
            {
                this.type = groupDevice.Type;
            }

            this.viewModel.SwitchStatus = string.Empty;
            this.viewModel.IsColourTemperature = Visibility.Collapsed;
            if (int.Parse(this.type) == (int)DeviceTypeEnum.CTEM)
            {
                this.viewModel.IsColourTemperature = Visibility.Visible;
            }

            this.viewModel.IsColour = Visibility.Collapsed;
            // At construction only RGB and RGBW show the colour section; the selection handler
            // also includes XY.
            if (int.Parse(this.type) == (int)DeviceTypeEnum.RGB || int.Parse(this.type) == (int)DeviceTypeEnum.RGBW)
            {
                this.viewModel.IsColour = Visibility.Visible;
            }

            this.DataContext = viewModel;
        }

        private void BroadMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox selectComb = sender as ComboBox;
            // Throws if sender is not a ComboBox or nothing is selected, since the null result is
            // dereferenced.
            this.broad = selectComb.SelectedValue.ToString();
            // Only devices on the channel currently chosen in GlobalDataViewModel are considered.
            var deviceList = GlobalDataModel.DeviceInfoList.Where(w => w.Channel == GlobalDataViewModel.Instance.ChannelValue);
            this.address = new List<string>();
            foreach (var item in deviceList)
            {
                if (this.broad == "65")
                {
                    this.address.Add(item.DeviceAddress);
                }
                else
                {
                    // A device is added once per matching entry in Groups, so a group number
                    // listed twice makes that device receive every command twice.
                    foreach (var groupAdd in item.Groups)
                    {
                        if (groupAdd == this.broad)
                        {
                            this.address.Add(item.DeviceAddress);
                        }
                    }
                }
            }

            // Clears the colour values picked for the previous selection, so a send after
            // switching entries carries no leftover colour or temperature.
            this.viewModel.ColourTemperatureControl = string.Empty;
            this.viewModel.ColourTemperatureControlBackground = string.Empty;
            this.viewModel.ColourControl = string.Empty;
            this.viewModel.ColourControlModel = new ColourModel();
            // Reset before the lookup so an entry without a matching ETS group does not keep the
            // previous group's type.
            this.type = "0";
            var groupDevice = GlobalDataModel.EtsGroupList.FirstOrDefault(w => w.GroupNo == this.broad);
            if (groupDevice != null)
            {
                this.type = groupDevice.Type;
            }

            this.viewModel.SwitchStatus = string.Empty;
            this.viewModel.IsColourTemperature = Visibility.Collapsed;
            if (int.Parse(this.type) == (int)DeviceTypeEnum.CTEM)
            {
                this.viewModel.IsColourTemperature = Visibility.Visible;
            }

            this.viewModel.IsColour = Visibility.Collapsed;
            if (int.Parse(this.type) == (int)DeviceTypeEnum.RGB || int.Parse(this.type) == (int)DeviceTypeEnum.RGBW || int.Parse(this.type) == (int)DeviceTypeEnum.XY)
            {
                this.viewModel.IsColour = Visibility.Visible;
            }

            // The all-devices entry always hides both colour sections, whatever type was found.
            if (this.broad == "65")
            {
                this.viewModel.IsColourTemperature = Visibility.Collapsed;
                this.viewModel.IsColour = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            // The status text changes before sending, even when `address` is empty; blank
            // addresses are skipped.
            this.viewModel.SwitchStatus = LangHelper.Lang("lang2024010401");
            foreach (var item in this.address)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    this.sendDeviceManage.DeviceControl(GlobalDataViewModel.Instance.ChannelValue, item, this.type, "swh", "1");
                }
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Off_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.SwitchStatus = LangHelper.Lang("lang2024010402");
            foreach (var item in this.address)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    this.sendDeviceManage.DeviceControl(GlobalDataViewModel.Instance.ChannelValue, item, this.type, "swh", "0");
                }
            }
        }

        /// <summary>
        /// 亮度控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrightnessControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // When no brightness is selected, val is null and is passed to DeviceControl as is.
            var val = this.BrightnessControlComb.SelectedValue?.ToString();
            foreach (var item in this.address)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    this.sendDeviceManage.DeviceControl(GlobalDataViewModel.Instance.ChannelValue, item, this.type, "bt", val);
                }
            }
        }

        /// <summary>
        /// 色温调节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColourTemperatureControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // The callback writes both the chosen value and its colour, as text, back into
            // viewModel.
            Action<string, Color> func = (v, color) =>
            {
                this.viewModel.ColourTemperatureControl = v;
                this.viewModel.ColourTemperatureControlBackground = color.ToString();
            };
            // An empty value becomes "0" so int.Parse below receives numeric text.
            this.viewModel.ColourTemperatureControl = string.IsNullOrEmpty(this.viewModel.ColourTemperatureControl) ? "0" : this.viewModel.ColourTemperatureControl;
            int min = DcaConfiguration.MinColourTemperatureValue;
            int max = DcaConfiguration.MaxColourTemperatureValue;
            // The picker range comes from DcaConfiguration, not from the selected group.
            this.GetColourTemperature(func, int.Parse(this.viewModel.ColourTemperatureControl), min, max);
        }

        /// <summary>
        /// 获取具体色温色值
        /// </summary>
        private void GetColourTemperature(Action<string, Color> func, int currentVal, int min, int max)
        {
            // Seeds the picker with the current value and the allowed range.
            ShowDialogModel showDialogModel = new ShowDialogModel
            {
                IsVisibility = Visibility.Collapsed,
                LastTimeColorTemperatureVal = currentVal.ToString(),
                MinColorTemperatureVal = min,
                MaxColorTemperatureVal = max,
            };
            ColourTemperature control = new ColourTemperature(showDialogModel);
            Window window = new Window
            {
                Content = control,
                Width = 350,
                Height = 200,
                Icon = null,
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Title = string.Empty,
            };

            // Subscribed before ShowDialog, which blocks until the window closes, so every change
            // made inside the dialog reaches func while it is open.
            control.colorTemperatureChanged += (v, color) =>
            {
                func.Invoke(v, color);
            };
            window.ShowDialog();
        }

        /// <summary>
        /// 发送色温
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendColourTemperature_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.address)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    // Sends the stored ColourTemperatureControl, which is empty if nothing has
                    // been picked since the last selection change.
                    this.sendDeviceManage.DeviceControl(GlobalDataViewModel.Instance.ChannelValue, item, this.type, "ct", this.viewModel.ColourTemperatureControl);
                }
            }
        }

        /// <summary>
        /// 颜色设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColourControlModelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Stores the picked model and builds the display string in the format for the current
            // type; other types leave ColourControl unchanged.
            Action<ColourModel> func = (colour) =>
            {
                this.viewModel.ColourControlModel = colour;
                if (int.Parse(this.type) == (int)DeviceTypeEnum.RGB)
                {
                    this.viewModel.ColourControl = CommonMethod.ColourRGB(colour.ColorR, colour.ColorG, colour.ColorB);
                }
                else if (int.Parse(this.type) == (int)DeviceTypeEnum.RGBW)
                {
                    this.viewModel.ColourControl = CommonMethod.ColourRGBW(colour.ColorR, colour.ColorG, colour.ColorB, colour.ColorW);
                }
                else if (int.Parse(this.type) == (int)DeviceTypeEnum.XY)
                {
                    this.viewModel.ColourControl = $"X:{this.viewModel.ColourControlModel.ColorX};Y:{this.viewModel.ColourControlModel.ColorY}";
                }
            };
            // RGB and RGBW open the RGB picker and XY opens the XY picker; any other type opens
            // nothing.
            if (int.Parse(this.type) == (int)DeviceTypeEnum.RGB || int.Parse(this.type) == (int)DeviceTypeEnum.RGBW)
            {
                this.GetColor(func, this.viewModel.ColourControlModel);
            }
            else if (int.Parse(this.type) == (int)DeviceTypeEnum.XY)
            {
                this.GetColorXy(func, this.viewModel.ColourControlModel);
            }
        }

        /// <summary>
        /// 获取色选择器XY
        /// </summary>
        /// <param name="func"></param>
        /// <param name="colour"></param>
        private void GetColorXy(Action<ColourModel> func, ColourModel colour)
        {
            // The picker receives the current type and the previously chosen colour as its
            // starting point.
            ShowDialogModel showDialogModel = new ShowDialogModel
            {
                IsVisibility = Visibility.Collapsed,
                DeviceType = (DeviceTypeEnum)int.Parse(this.type),
                LastTimeColourVal = colour
            };
            var control = new ColorPickerXY(showDialogModel);
            control.colorValueChanged += (ColourModel color) =>
            {
                func.Invoke(color);
            };
            Window window = new Window
            {
                Content = control,
                Width = 350,
                Height = 300,
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                Icon = null,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            window.ShowDialog();
        }

        /// <summary>
        /// 获取色选择器Rgb
        /// </summary>
        /// <param name="func"></param>
        /// <param name="colour"></param>
        private void GetColor(Action<ColourModel> func, ColourModel colour)
        {
            // Same setup as GetColorXy, but with the RGB picker control and an empty window title.
            ShowDialogModel showDialogModel = new ShowDialogModel
            {
                IsVisibility = Visibility.Collapsed,
                DeviceType = (DeviceTypeEnum)int.Parse(this.type),
                LastTimeColourVal = colour
            };
            ColorPickerRgb control = new ColorPickerRgb(showDialogModel);
            control.colorValueChanged += (ColourModel color) =>
            {
                func.Invoke(color);
            };
            Window window = new Window
            {
                Content = control,
                Width = 350,
                Height = 300,
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                Icon = null,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Title = string.Empty,
            };
            window.ShowDialog();
        }

        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColourControlBtn_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.address)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    // Defaults to "rgb" with a value parsed from the display string; RGBW keeps
                    // that value and only changes the command name.
                    string cmd = "rgb";
                    string value = CommonMethod.ColourParameter(this.viewModel.ColourControl);
                    if (int.Parse(this.type) == (int)DeviceTypeEnum.RGBW)
                    {
                        cmd = "rgbw";
                    }
                    else if (int.Parse(this.type) == (int)DeviceTypeEnum.XY)
                    {
                        cmd = "xy";
                        // XY ignores the display string and scales each coordinate by
                        // XyConvertValue, truncating toward zero with the int cast; with a factor
                        // of 100, X 0.3127 becomes 31, giving "|31|…".
                        value = string.Format("|{0}|{1}", (int)(this.viewModel.ColourControlModel.ColorX * DcaConfiguration.XyConvertValue), (int)(this.viewModel.ColourControlModel.ColorY * DcaConfiguration.XyConvertValue));
                    }
                    this.sendDeviceManage.DeviceControl(GlobalDataViewModel.Instance.ChannelValue, item, this.type, cmd, value);
                }
            }
        }
    }
}
