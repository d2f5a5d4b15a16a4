/*
 * Lets the user choose a colour temperature on a slider bounded by the model's minimum and
 * maximum, and shows the value and a preview colour. Changes are reported through
 * colorTemperatureChanged, and Send stores and sends the value for one device. Slider moves write
 * the rounded value into the text box. Leaving the text box writes its clamped value back to the
 * slider, which in turn raises the slider handler when the value changes.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DaliGatewayConfiguration.Views.Selector
{
    /// <summary>
    /// ColourTemperature.xaml 的交互逻辑
    /// </summary>
    public partial class ColourTemperature : Page
    {
        string chl;
        string adr;
        DeviceTypeEnum deviceType;

        public delegate void ColorTemperatureChanged(string value, Color color);

        public ColorTemperatureChanged colorTemperatureChanged;

        ISendDeviceManage sendDeviceManage;

        public ColourTemperature(ShowDialogModel model)
        {
            sendDeviceManage = new SendDeviceManage();
            InitializeComponent();
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            // The bounds are set before the stored value, so the slider coerces that value into
            // the new range.
            TemperatureSlider.Minimum = model.MinColorTemperatureVal;
            TemperatureSlider.Maximum = model.MaxColorTemperatureVal;
            if (!string.IsNullOrEmpty(model.LastTimeColorTemperatureVal))
            {
                // Double.Parse throws on non-numeric text. When no last value is given, the slider
                // keeps the value from its XAML.
                TemperatureSlider.Value = Double.Parse(model.LastTimeColorTemperatureVal);
            }
            // Set directly because ValueChanged does not fire if restoring left the value
            // unchanged.
            TemperatureVal.Text = TemperatureSlider.Value.ToString();
            TemperatureColour.Background = new SolidColorBrush(CommonMethod.CalculateColorFromTemperature(TemperatureSlider.Value, TemperatureSlider.Minimum, TemperatureSlider.Maximum));
            chl = model.Chl;
            adr = model.Adr;
            deviceType = model.DeviceType;
            SendBtn.Visibility = model.IsVisibility;
        }

        private void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            // Expects a matching device in DeviceInfoList; FirstOrDefault gives null otherwise and
            // the next line throws.
            var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chl && f.DeviceAddress == adr);

            // The text box content is what gets stored and sent, not the slider value.
            device.CurrentColourTemperature = TemperatureVal.Text;

            sendDeviceManage.DeviceControl(chl, adr, ((int)deviceType).ToString(), "ct", TemperatureVal.Text);
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips calls raised during InitializeComponent, before TemperatureVal exists.
            if (TemperatureVal == null) return;
            // Math.Round rounds halves to even, so 3456.7 gives 3457 and 2500.5 gives 2500.
            var val = Math.Round(e.NewValue, 0);
            var color = CommonMethod.CalculateColorFromTemperature(val, TemperatureSlider.Minimum, TemperatureSlider.Maximum);
            TemperatureVal.Text = val.ToString();
            TemperatureColour.Background = new SolidColorBrush(color);
            if (colorTemperatureChanged != null)
            {
                colorTemperatureChanged(val.ToString(), color);
            }
        }

        private void TemperatureVal_LostFocus(object sender, RoutedEventArgs e)
        {
            // Example: with a range of 2700 to 6500, typing 9000 moves the slider to 6500. Text
            // that does not parse leaves the slider alone.
            if (double.TryParse(TemperatureVal.Text, out double val))
            {
                TemperatureSlider.Value = CommonMethod.Clamp(val, TemperatureSlider.Minimum, TemperatureSlider.Maximum);
            }
            // Rewrites the text from the slider, which also replaces text that did not parse.
            TemperatureVal.Text = TemperatureSlider.Value.ToString();
        }
    }
}
