/*
 * Lets the user pick a colour for an RGB or RGBW device, either by dragging a hue bar and a
 * saturation/brightness block or by typing R, G, B, W values or a hex code. Hue, saturation and
 * brightness are kept in H, S and B, and the last accepted channel values in R, G, Blue and W,
 * while colourView, bound as DataContext, carries what the page shows. Typed channels are
 * range-checked to 0-255, then pushed to the preview swatch and to colorValueChanged subscribers
 * as a new ColourModel. The send button writes a pipe-separated colour string to the matching
 * device and sends it with an "rgb" or "rgbw" command.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Common.ColorHelper;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;

using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DaliGatewayConfiguration.Views.Selector
{
    /// <summary>
    /// ColorPickerRgb.xaml 的交互逻辑
    /// </summary>
    public partial class ColorPickerRgb : Page, INotifyPropertyChanged
    {
        public delegate void ColorValueChanged(ColourModel value);

        public ColourModel colourView = new ColourModel();

        /// <summary>
        /// Subscribers receive a fresh ColourModel each time a valid colour is committed; it is
        /// null when nobody listens.
        /// </summary>
        public ColorValueChanged colorValueChanged;

        string chl;
        string adr;
        DeviceTypeEnum deviceType;

        /// <summary>
        /// The start state is hue 0 at full saturation and brightness, which is pure red and
        /// matches the R/G/Blue defaults below.
        /// </summary>
        private double H = 0.0;
        private double S = 1.0;
        private double B = 1.0;

        /// <summary>
        /// Last accepted channel values; the text handlers put a box back to these when its input
        /// is rejected. Blue holds the blue channel because B holds brightness.
        /// </summary>
        private int R = 255;
        private int G = 0;
        private int Blue = 0;
        private int W = 255;

        private readonly ISendDeviceManage sendDeviceManage;

        private ShowDialogModel model;

        public ColorPickerRgb(ShowDialogModel model)
        {
            colourView = new ColourModel();
            this.model = model;
            sendDeviceManage = new SendDeviceManage();
            // Subscribed before InitializeComponent; the handler runs only once the page has
            // loaded.
            Loaded += ColorPickerRgb_Loaded;
            InitializeComponent();
            chl = model.Chl;
            adr = model.Adr;
            deviceType = model.DeviceType;
            SendBtn.Visibility = model.IsVisibility;
            // The white channel input is shown only for RGBW devices; other types collapse it so
            // it takes no space.
            if (deviceType == DeviceTypeEnum.RGBW)
            {
                WStackPanel.Visibility = Visibility.Visible;
            }
            else
            {
                WStackPanel.Visibility = Visibility.Collapsed;
            }
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            this.DataContext = colourView;
        }

        private void ColorPickerRgb_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued at Render priority so the thumb positions below use ActualHeight and
            // ActualWidth after layout rather than while the page is being set up.
            this.Dispatcher.InvokeAsync(() =>
            {
                if (model.LastTimeColourVal != null)
                {
                    // The previous colour, alpha included, is shown in its own swatch, and its
                    // channels are copied into colourView for the bound inputs.
                    Color color = new Color();
                    color.A = (byte)model.LastTimeColourVal.ColorA;
                    color.R = (byte)model.LastTimeColourVal.ColorR;
                    color.G = (byte)model.LastTimeColourVal.ColorG;
                    color.B = (byte)model.LastTimeColourVal.ColorB;
                    LastTimeColour.Background = new SolidColorBrush(color);
                    colourView.ColorR = model.LastTimeColourVal.ColorR;
                    colourView.ColorG = model.LastTimeColourVal.ColorG;
                    colourView.ColorB = model.LastTimeColourVal.ColorB;
                    colourView.ColorW = model.LastTimeColourVal.ColorW;
                    colourView.ColorA = model.LastTimeColourVal.ColorA;
                    // Hue and thumb positions are derived from the R, G, Blue and W fields, not
                    // directly from LastTimeColourVal. Hue maps linearly onto the bar: H 180 on a
                    // 200-pixel bar with Yoffset 5 puts the thumb at 0.5*200-5 = 95.
                    var rgbColor = new RgbaColor(R, G, Blue, W);
                    var hsbaColor1 = H = rgbColor.HsbaColor.H;//色调
                    var ph = hsbaColor1 / 360;
                    var t = ph * thumbBar.ActualHeight - thumbBar.Yoffset;
                    thumbBar.Top = t;

                    // The selection area is filled with the pure hue at full saturation and
                    // brightness, as the base for the saturation/brightness block.
                    var hsbaColor2 = new HsbaColor(rgbColor.HsbaColor.H, 1, 1, 1);
                    viewSelectColor.Fill = hsbaColor2.SolidColorBrush;

                    CurrentColour.Background = rgbColor.SolidColorBrush;

                    //位置重置
                    var saturation = rgbColor.HsbaColor.S;//饱和度
                    var brightness = rgbColor.HsbaColor.B;//亮度
                    // Brightness runs top to bottom (1 at the top) and saturation left to right,
                    // each scaled by the block size minus the thumb offset.
                    thumbBlock.Top = (1 - brightness) * thumbBlock.ActualHeight - thumbBlock.Yoffset;
                    thumbBlock.Left = saturation * thumbBlock.ActualWidth - thumbBlock.Xoffset;

                }
                // Raised whether or not a previous colour existed, so subscribers get the colour
                // currently held in the text boxes.
                DelegateValueChanged();
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        private void thumbBar_ValueChanged(double xpercent, double ypercent)
        {
            // The bar's vertical fraction maps to 0-360 degrees, e.g. ypercent 0.25 gives H 90; S
            // and B are kept from the block.
            H = 360.0 * ypercent;
            var hsbaColor = new HsbaColor(H, 1, 1, 1);
            viewSelectColor.Fill = hsbaColor.SolidColorBrush;

            //计算当前rgb值
            var rgb_hsbaColor = new HsbaColor(H, S, B, 1.0);
            colourView.ColorR = rgb_hsbaColor.RgbaColor.R;
            colourView.ColorG = rgb_hsbaColor.RgbaColor.G;
            colourView.ColorB = rgb_hsbaColor.RgbaColor.B;

            colourView.ColorHex = rgb_hsbaColor.RgbaColor.ColourHexString(deviceType);
        }

        private void thumbBlock_ValueChanged(double xpercent, double ypercent)
        {
            // x gives saturation directly and y is inverted for brightness, so xpercent 0.25 and
            // ypercent 0.75 give S 0.25 and B 0.25; H is kept from the bar.
            S = xpercent;
            B = 1 - ypercent;
            //计算当前rgb值
            var hsbaColor = new HsbaColor(H, S, B, 1.0);
            colourView.ColorR = hsbaColor.RgbaColor.R;
            colourView.ColorG = hsbaColor.RgbaColor.G;
            colourView.ColorB = hsbaColor.RgbaColor.B;
            colourView.ColorHex = hsbaColor.RgbaColor.ColourHexString(deviceType);

        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The boxes can still be null while InitializeComponent is building the page, when
            // text and focus events may already fire.
            if (TextR != null && TextG != null && TextB != null && TextW != null)
            {
                //R
                int new_r = 0;
                // Each channel must parse and lie in 0-255; checking stops at the first failing
                // box, which is reset to its last accepted value, so R typed as 300 goes back to R
                // while G, B and W are not examined.
                if (int.TryParse(TextR.Text, out new_r) && (new_r <= 255 && new_r >= 0))
                {
                    //G
                    int new_g = 0;
                    if (int.TryParse(TextG.Text, out new_g) && (new_g <= 255 && new_g >= 0))
                    {
                        //B
                        int new_b = 0;
                        if (int.TryParse(TextB.Text, out new_b) && (new_b <= 255 && new_b >= 0))
                        {
                            //W
                            int new_w = 0;
                            if (int.TryParse(TextW.Text, out new_w) && (new_w <= 255 && new_w >= 0))
                            {
                                colourView.ColorR = R = int.Parse(TextR.Text);
                                colourView.ColorG = G = int.Parse(TextG.Text);
                                colourView.ColorB = Blue = int.Parse(TextB.Text);
                                colourView.ColorW = W = int.Parse(TextW.Text);

                                var rgbColor = new RgbaColor(R, G, Blue, W);
                                TextHex.Text = rgbColor.ColourHexString(deviceType);

                                // Unlike Text_TextChanged, this path recomputes the hue from the
                                // typed channels and moves the hue thumb; the
                                // saturation/brightness thumb stays where it is.
                                var hsbaColor = rgbColor.HsbaColor;
                                H = hsbaColor.H;//色相
                                var ph = H / 360;
                                var t = ph * thumbBar.ActualHeight - thumbBar.Yoffset;
                                thumbBar.Top = t;

                                var hsbaColor1 = new HsbaColor(rgbColor.HsbaColor.H, 1, 1, 1);
                                viewSelectColor.Fill = hsbaColor1.SolidColorBrush;

                                CurrentColour.Background = rgbColor.SolidColorBrush;
                                DelegateValueChanged();
                            }
                            else
                            {
                                TextW.Text = W.ToString();
                            }
                        }
                        else
                        {
                            TextB.Text = Blue.ToString();
                        }
                    }
                    else
                    {
                        TextG.Text = G.ToString();
                    }
                }
                else
                {
                    TextR.Text = R.ToString();
                }
            }
        }

        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            #region 输入的有效值
            if (TextR != null && TextG != null && TextB != null && TextW != null)
            {
                //R
                int new_r = 0;
                if (int.TryParse(TextR.Text, out new_r) && (new_r <= 255 && new_r >= 0))
                {
                    //G
                    int new_g = 0;
                    if (int.TryParse(TextG.Text, out new_g) && (new_g <= 255 && new_g >= 0))
                    {
                        //B
                        int new_b = 0;
                        if (int.TryParse(TextB.Text, out new_b) && (new_b <= 255 && new_b >= 0))
                        {
                            //W
                            int new_w = 0;
                            if (int.TryParse(TextW.Text, out new_w) && (new_w <= 255 && new_w >= 0))
                            {
                                colourView.ColorR = R = int.Parse(TextR.Text);
                                colourView.ColorG = G = int.Parse(TextG.Text);
                                colourView.ColorB = Blue = int.Parse(TextB.Text);
                                colourView.ColorW = W = int.Parse(TextW.Text);

                                var rgbColor = new RgbaColor(R, G, Blue, W);
                                TextHex.Text = rgbColor.ColourHexString(deviceType);

                                // While typing, the base hue fill uses the stored H, not a hue
                                // recomputed from the typed values, and no thumb is moved.
                                var hsbaColor1 = new HsbaColor(H, 1, 1, 1);
                                viewSelectColor.Fill = hsbaColor1.SolidColorBrush;

                                CurrentColour.Background = rgbColor.SolidColorBrush;
                                DelegateValueChanged();
                            }
                            else
                            {
                                TextW.Text = W.ToString();
                            }
                        }
                        else
                        {
                            TextB.Text = Blue.ToString();
                        }
                    }
                    else
                    {
                        TextG.Text = G.ToString();
                    }
                }
                else
                {
                    TextR.Text = R.ToString();
                }
            }
            #endregion
        }

        private void DelegateValueChanged()
        {
            // Reads the text boxes directly, so all four must hold integers; alpha is fixed at
            // 255, and W is set on the colour before HexString is read.
            var rgbColor = new RgbaColor(int.Parse(TextR.Text), int.Parse(TextG.Text), int.Parse(TextB.Text), 255);
            ColourModel value = new ColourModel();
            value.ColorR = rgbColor.R;
            value.ColorG = rgbColor.G;
            value.ColorB = rgbColor.B;
            value.ColorA = rgbColor.A;
            value.ColorW = int.Parse(TextW.Text);
            rgbColor.W = value.ColorW;
            value.ColorHex = rgbColor.HexString;
            CurrentColour.Background = new SolidColorBrush(rgbColor.Color);
            if (colorValueChanged != null)
            {
                colorValueChanged(value);
            }
        }

        private void HexTextLostFocus(object sender, RoutedEventArgs e)
        {
            // Fewer than seven characters are ignored; otherwise the first character is skipped
            // and the next six are parsed, so "#FF8000" is read as FF8000.
            if (TextHex.Text.Length < 7)
            {
                return;
            }
            var rgbColor = new RgbaColor(TextHex.Text.Substring(1, 6));
            TextR.Text = rgbColor.R.ToString();
            TextG.Text = rgbColor.G.ToString();
            TextB.Text = rgbColor.B.ToString();
            // The parsed hex code gives no white channel, so the W box gets the last accepted W.
            TextW.Text = W.ToString();
        }

        /// <summary>
        /// Fills the text boxes and hex field from a given colour and reports it to subscribers,
        /// using the stored W as the white channel.
        /// </summary>
        private void ColorChange(RgbaColor rgbColor)
        {
            TextR.Text = rgbColor.R.ToString();
            TextG.Text = rgbColor.G.ToString();
            TextB.Text = rgbColor.B.ToString();
            TextW.Text = W.ToString();
            rgbColor.W = W;
            TextHex.Text = rgbColor.ColourHexString(deviceType);
            #region 回传颜色
            ColourModel value = new ColourModel();

            value.ColorR = rgbColor.R;
            value.ColorG = rgbColor.G;
            value.ColorB = rgbColor.B;
            value.ColorA = rgbColor.A;
            value.ColorW = W;
            value.ColorHex = rgbColor.HexString;
            CurrentColour.Background = new SolidColorBrush(rgbColor.Color);

            if (colorValueChanged != null)
            {
                colorValueChanged(value);
            }
            #endregion
        }

        private void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            var device = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chl && f.DeviceAddress == adr);
            // RGB devices get "|R|G|B", e.g. "|255|128|0", with command "rgb"; every other type
            // appends W, e.g. "|255|128|0|255", and uses "rgbw". The string is cached on the
            // device as CurrentColour and sent as the value.
            string state = "rgb";
            if (deviceType == DeviceTypeEnum.RGB)
            {
                device.CurrentColour = $"|{TextR.Text}|{TextG.Text}|{TextB.Text}";
            }
            else
            {
                device.CurrentColour = $"|{TextR.Text}|{TextG.Text}|{TextB.Text}|{TextW.Text}";
                state = "rgbw";
            }
            sendDeviceManage.DeviceControl(chl, adr, ((int)deviceType).ToString(), state, device.CurrentColour);

        }
    }
}
