/*
 * Lets the user pick a colour by CIE xy sliders, previews it as RGB, reports each change through
 * colorValueChanged, and on Send stores and sends the coordinates for one device. The constructor
 * copies channel, address, device type and the optional last colour from ShowDialogModel.
 * DelegateValueChanged recomputes the hex string and preview from colourView, then hands a copy to
 * the subscriber. Its call from the constructor runs while colorValueChanged is still null, so it
 * only sets the preview.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Common.ColorHelper;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DaliGatewayConfiguration.Views.Selector
{
    /// <summary>
    /// ColorPickerXY.xaml 的交互逻辑：CIE xy 色坐标选择
    /// </summary>
    public partial class ColorPickerXY : Page
    {
        public delegate void ColorValueChanged(ColourModel value);

        public ColourModel colourView = new ColourModel();

        public ColorValueChanged colorValueChanged;

        string chl;
        string adr;
        DeviceTypeEnum deviceType;

        private readonly ISendDeviceManage sendDeviceManage;

        public ColorPickerXY(ShowDialogModel model)
        {
            sendDeviceManage = new SendDeviceManage();
            InitializeComponent();
            chl = model.Chl;
            adr = model.Adr;
            deviceType = model.DeviceType;
            SendBtn.Visibility = model.IsVisibility;
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            if (model.LastTimeColourVal != null)
            {
                colourView.ColorX = model.LastTimeColourVal.ColorX;
                colourView.ColorY = model.LastTimeColourVal.ColorY;
                LastTimeColour.Background = XyRgbaColor(colourView.ColorX, colourView.ColorY).SolidColorBrush;
            }
            this.DataContext = colourView;
            DelegateValueChanged();
        }

        /// <summary>
        /// XyColor gives R, G and B as doubles. The int casts truncate rather than round, so 254.9
        /// becomes 254. Alpha is fixed at 255.
        /// </summary>
        private static RgbaColor XyRgbaColor(double x, double y)
        {
            XyColor xyColor = new XyColor(x, y);
            return new RgbaColor((int)xyColor.R, (int)xyColor.G, (int)xyColor.B, 255);
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire while InitializeComponent is still loading the XAML, before
            // TextX and TextY are assigned; this check skips those calls.
            if (TextX == null || TextY == null) return;
            // Rounds to four decimals, so 0.31274 becomes 0.3127. Any slider other than SliderX is
            // taken as the Y slider.
            if (sender == SliderX) colourView.ColorX = Math.Round(e.NewValue, 4);
            else colourView.ColorY = Math.Round(e.NewValue, 4);
            DelegateValueChanged();
        }

        private void DelegateValueChanged()
        {
            var rgbaColor = XyRgbaColor(colourView.ColorX, colourView.ColorY);
            colourView.ColorHex = rgbaColor.HexString;
            CurrentColour.Background = rgbaColor.SolidColorBrush;
            // A fresh ColourModel is passed, so the subscriber cannot alter colourView through it.
            ColourModel value = new ColourModel
            {
                ColorX = colourView.ColorX,
                ColorY = colourView.ColorY,
                ColorHex = colourView.ColorHex,
            };
            if (colorValueChanged != null)
            {
                colorValueChanged(value);
            }
        }

        private void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            // Expects a matching device in DeviceInfoList; FirstOrDefault gives null otherwise,
            // and the next line then throws.
            var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chl && f.DeviceAddress == adr);
            // Format "|x|y": each coordinate is multiplied by XyConvertValue and the int cast
            // truncates toward zero.
            device.CurrentColour = string.Format("|{0}|{1}", (int)(colourView.ColorX * DcaConfiguration.XyConvertValue), (int)(colourView.ColorY * DcaConfiguration.XyConvertValue));
            // The device type goes out as its enum number, and "xy" names the control command.
            sendDeviceManage.DeviceControl(chl, adr, ((int)deviceType).ToString(), "xy", device.CurrentColour);
        }
    }
}
