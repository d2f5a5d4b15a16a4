/*
 * Lets the user set a brightness value with a slider, minus/plus buttons or a digits-only text
 * box, keeping viewModel.BrightnessVal as the shared value bound as DataContext. The edit handlers
 * report the rounded value as a string through the optional brightnessChanged callback. The send
 * button stores the value on the matching entry of GlobalDataModel.DeviceInfoList and sends it
 * with the "bt" command, using the channel, address and device type captured from the
 * ShowDialogModel at construction.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;

using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaliGatewayConfiguration.Views.Selector
{
    /// <summary>
    /// Brightness.xaml 的交互逻辑
    /// </summary>
    public partial class Brightness : Page
    {
        string chl;
        string adr;
        DeviceTypeEnum deviceType;
        public BrightnessViewModel viewModel = new BrightnessViewModel();

        public delegate void BrightnessChanged(string value);

        public BrightnessChanged brightnessChanged;

        ISendDeviceManage sendDeviceManage;

        public Brightness(ShowDialogModel model)
        {
            sendDeviceManage = new SendDeviceManage();
            InitializeComponent();
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            DataContext = viewModel;
            // A previous value, when present, is restored; it must parse as a double or
            // Double.Parse throws.
            if (!string.IsNullOrEmpty(model.LastTimeBrightnessVal))
            {
                viewModel.BrightnessVal = Double.Parse(model.LastTimeBrightnessVal);
            }
            chl = model.Chl;
            adr = model.Adr;
            deviceType = model.DeviceType;
            SendBtn.Visibility = model.IsVisibility;
        }

        private void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            // The device is found by matching both channel and address; its cached
            // CurrentBrightness is updated before the command goes out, and the device type is
            // sent as its numeric enum value.
            var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chl && f.DeviceAddress == adr);

            device.CurrentBrightness = viewModel.BrightnessVal.ToString();

            sendDeviceManage.DeviceControl(chl, adr, ((int)deviceType).ToString(), "bt", $"{viewModel.BrightnessVal}");
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Rounds to a whole number, so a drag to 42.6 stores and reports 43.
            viewModel.BrightnessVal = Math.Round(e.NewValue, 0);

            if (brightnessChanged!=null)
            {
                brightnessChanged(viewModel.BrightnessVal.ToString());
            }
        }

        private void LessenBtn_Click(object sender, RoutedEventArgs e)
        {
            BrightnessSlider.Value -= 1;
            if (brightnessChanged!=null)
            {
                brightnessChanged(Math.Round(BrightnessSlider.Value, 0).ToString());
            }
        }

        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            BrightnessSlider.Value += 1;
            if (brightnessChanged!=null)
            {
                brightnessChanged(Math.Round(BrightnessSlider.Value, 0).ToString());
            }
        }

        private void BrightnessVal_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Cancels any keystroke containing a non-digit, so '7' is accepted while '-', '.' or
            // letters never reach the box.
            Regex re = new Regex("[^0-9]+");   //匹配非数字
            e.Handled = re.IsMatch(e.Text);
        }

        private void BrightnessVal_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (int.TryParse(textBox.Text, out int value))
            {
                // Values above 100 are cut to their first two digits, so typing 250 becomes 25;
                // rewriting Text raises this handler again with the shortened value, which then
                // passes unchanged. Empty or non-numeric text is ignored.
                textBox.Text = value > 100 ? textBox.Text.Substring(0, 2) : value.ToString();
                viewModel.BrightnessVal = Math.Round(Double.Parse(textBox.Text), 0);
                BrightnessSlider.Value = viewModel.BrightnessVal;
                if (brightnessChanged != null)
                {
                    brightnessChanged(viewModel.BrightnessVal.ToString());
                }
            }
        }
    }
}
