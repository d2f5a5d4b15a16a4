/*
 * Shared static helpers for the device cache and colour handling. The sync methods find an entry
 * in GlobalDataModel.DeviceInfoList by channel and address and copy incoming values onto that
 * shared entry, so every holder of the entry sees the change. Colour values move between two text
 * shapes: a parameter form such as "|255|0|10", whose first element is empty, and a display form
 * such as "R:255;G:0;B:10". Both are built and parsed with the SplitHelper separators. Temperature
 * helpers map a kelvin value onto a warm-to-cool preview colour by clamping it, taking a ratio and
 * interpolating each channel.
 */
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Web.Script.Serialization;

namespace DaliGatewayConfiguration.Common
{
    public class CommonMethod
    {

        public const string ParameterDelimiter = ";";

        /// <summary>
        /// Builds a pack resource path to a device image, with a null status counted as "0". The
        /// RGBW variants share one image, and a type with no case leaves the file name empty before
        /// the prefixes are applied.
        /// </summary>
        public static string GetDeviceImageByType(DeviceTypeEnum? type,string? stat)
        {
            if (stat == null)
            {
                stat = "0";
            }
            var imgStart = "/DaliGatewayConfiguration;component/Images/";

            var img = "";

            switch (type)
            {
                case DeviceTypeEnum.Nothing:
                    img = "Nothing.png";
                    break;
            
                case DeviceTypeEnum.RGB:
                    img = "RGB.png";
                    break;
                case DeviceTypeEnum.RGBW:
                case DeviceTypeEnum.RGBWA:
                case DeviceTypeEnum.RGBWAF:
                    img = "RGBW.png";
                    break;
                case DeviceTypeEnum.XY:
                    img = "XY.png";
                    break;
                case DeviceTypeEnum.LAM:
                    img = "Lamp.png";
                    break;
                case DeviceTypeEnum.RELAY:
                    img = "Relay.png";
                    break;
                case DeviceTypeEnum.EMLIG:
                    img = "EmMlig.png";
                    break;
                case DeviceTypeEnum.CTEM:
                    img = "ColourTemperature.png";
                    break;
            }
            // Status "0" adds the "No" prefix and status "2" adds "F", except for Nothing. For
            // example, RGB with status "0" gives ".../Images/NoRGB.png", while any other status
            // keeps "RGB.png".
            if (stat == "0" && type != DeviceTypeEnum.Nothing)
            {
                img = "No" + img;
            }
            if (stat == "2" && type != DeviceTypeEnum.Nothing)
            {
                img = "F" + img;
            }

            return imgStart + img;
        }
        /// <summary>
        /// 寻找老数据然后将属性都附上
        /// </summary>
        /// <param name="model">新数据</param>
        /// <returns>model</returns>
        public static DeviceInfoModel DeviceInfoListChange(DeviceInfoModel model)
        {
            // The cached No is compared as text with the incoming DeviceAddress, so "5" matches No
            // 5 but "05" does not. EcgName, Groups and Scenes are not copied and keep their cached
            // values.
            var cachedInfo = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == model.Channel && f.No.ToString() == model.DeviceAddress);
            if (cachedInfo != null)
            {
                cachedInfo.Channel = model.Channel;
                cachedInfo.DeviceAddress = model.DeviceAddress;
                cachedInfo.Enable = model.Enable;
                cachedInfo.ReadType = model.ReadType;
                cachedInfo.DeviceType = model.DeviceType;
                cachedInfo.ColourType = model.ColourType;
                
                cachedInfo.PowerOnBrightness = model.PowerOnBrightness;
                cachedInfo.FadeTime = model.FadeTime;
                cachedInfo.MaxBrightness = model.MaxBrightness;
                cachedInfo.MinBrightness = model.MinBrightness;
                cachedInfo.PowerOffBrightness = model.PowerOffBrightness;
                cachedInfo.MinPhysicalBrightness = model.MinPhysicalBrightness;
                cachedInfo.OpenColour = model.OpenColour;
                cachedInfo.OfflineColour = model.OfflineColour;
                cachedInfo.OpenColourTemperature = model.OpenColourTemperature;
                cachedInfo.OfflineColourTemperature = model.OfflineColourTemperature;
                cachedInfo.MaxColourTemperature = model.MaxColourTemperature;
                cachedInfo.MinColourTemperature = model.MinColourTemperature;
                cachedInfo.MaxPhyColourTemperature = model.MaxPhyColourTemperature;
                cachedInfo.MinPhyColourTemperature = model.MinPhyColourTemperature;
                cachedInfo.DimmingCurve = model.DimmingCurve;

                // Called after every field is copied, so it works on the new values.
                cachedInfo.ViewCardStatus();

                // The shared cached instance is returned in place of the argument. When no entry
                // matches, the argument comes back as is and is not added to the list.
                return cachedInfo;
            }
            return model;
        }

        public static void ViewModelUpdateCacheModel(DeviceDetailViewModel view,List<string> groups,List<DeviceSceneModel> scenes)
        {
            // Unlike DeviceInfoListChange, this matches DeviceAddress directly. With no match, the
            // edits are dropped without notice.
            var cachedInfo = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == view.Channel && f.DeviceAddress == view.DeviceAddress);
            if (cachedInfo == null)
            {
                return;
            }
            cachedInfo.Channel = view.Channel;
            cachedInfo.DeviceAddress = view.DeviceAddress;
            cachedInfo.DeviceType = view.DeviceType;
            cachedInfo.EcgName = view.EcgName;

            cachedInfo.PowerOnBrightness = view.PowerOnBrightness;
            cachedInfo.PowerOffBrightness = view.PowerOffBrightness;
            cachedInfo.FadeTime = view.FadeTime;
            // Only the text before the first space is kept, so a view value of "10 %" is stored as
            // "10".
            cachedInfo.MinPhysicalBrightness = view.MinPhysicalBrightness.Split(' ')[0];

            cachedInfo.MaxBrightness = view.MaxBrightness;
            cachedInfo.MinBrightness = view.MinBrightness;
            cachedInfo.OpenColour = view.OpenColour;
            cachedInfo.OfflineColour = view.OfflineColour;
            cachedInfo.OpenColourTemperature = view.OpenColourTemperature;
            cachedInfo.OfflineColourTemperature = view.OfflineColourTemperature;
            cachedInfo.MaxColourTemperature = view.MaxColourTemperature;
            cachedInfo.MinColourTemperature = view.MinColourTemperature;
            cachedInfo.MaxPhyColourTemperature = view.MaxPhyColourTemperature;
            cachedInfo.MinPhyColourTemperature = view.MinPhyColourTemperature;
            cachedInfo.DimmingCurve = view.DimmingCurve;

            // Both lists are stored by reference, so later changes made to them through the caller
            // also show in the cache.
            cachedInfo.Groups = groups;
            cachedInfo.Scenes = scenes;

        }

        /// <summary>
        /// The reply is split into ';' frames, frames containing "ack" into ',' parameters, and
        /// those into '=' pairs; only a key exactly equal to "ack" counts. "ack=1,x=2" gives true,
        /// while "nack=1" passes the Contains filter but its key "nack" does not match.
        /// </summary>
        public static bool IsReceiveAck(string receive) 
        {
            var frames = receive.DataFrameSplit();
            bool hasAck = false;
            foreach (var item in frames)
            {
                if (item.Contains("ack"))
                {
                    var parameters = item.ParameterSplit();
                    foreach (var obj in parameters)
                    {
                        var keyValue = obj.KeyValueSplit();
                        switch (keyValue[0])
                        {
                            case "ack":
                                hasAck = true;
                                break;
                            default:
                                continue;
                        }
                    }
                }
            }
            return hasAck;
        }

        public static ConcurrentBag<DeviceInfoModel> DeviceInfoDeepCopy(ConcurrentBag<DeviceInfoModel> source, ConcurrentBag<DeviceInfoModel> point)
        {
            // ConcurrentBag has no fixed order, so "first" is any element of each bag. Two empty
            // bags compare null with null and are copied. If only one bag is empty, or the
            // channels differ, point is returned untouched.
            var sourceFirst = source.FirstOrDefault();
            var pointFirst = point.FirstOrDefault();
            if (sourceFirst?.Channel != pointFirst?.Channel)
            {
                return point;
            }
            // Serializing to JSON and back gives new DeviceInfoModel objects, so edits to the
            // result never reach source. Only what JavaScriptSerializer writes and reads back is
            // kept.
            JavaScriptSerializer jss = new JavaScriptSerializer();
            string s = jss.Serialize(source);
            List<DeviceInfoModel> pl = jss.Deserialize<List<DeviceInfoModel>>(s);
            return new ConcurrentBag<DeviceInfoModel>(pl);
        }

        public static ConcurrentBag<DeviceInfoModel> ChannelDeviceInfo(ConcurrentBag<DeviceInfoModel> source)
        {
            // Same JSON round trip as DeviceInfoDeepCopy, without the channel check.
            JavaScriptSerializer jss = new JavaScriptSerializer();
            string s = jss.Serialize(source);
            List<DeviceInfoModel> pl = jss.Deserialize<List<DeviceInfoModel>>(s);
            return new ConcurrentBag<DeviceInfoModel>(pl);
        }

        #region 地址偏移
        public static string AddressOffset(string adr)
        {
            // Turns a one-based address into a zero-based one: "5" gives "4". Text that does not
            // parse leaves a at 0 and gives "-1".
            _ = int.TryParse(adr, out int a);
            return (a - 1).ToString();
        }
        #endregion


        #region 通用颜色
        /// <summary>
        /// 通用RBG颜色
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static string ColourRGB(string r, string g, string b)
        {
            return "R:" + r + ";G:" + g + ";B:" + b;
        }
        /// <summary>
        /// 通用RBG颜色
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static string ColourRGB(int r, int g, int b)
        {
            return string.Format("R:{0};G:{1};B:{2}", r, g, b);
        }

        public static string ColourParameter(string arr)
        {
            // Turns display form into parameter form by taking the text after each ':', so
            // "R:255;G:0;B:10" gives "|255|0|10". Null or empty input gives "", and every ';' part
            // needs a ':'.
            var re = "";
            if (!string.IsNullOrEmpty(arr))
            {
                var str = arr.DataFrameSplit();
                foreach (var item in str)
                {
                    var sstr = item.DataSplit();
                    re = re + "|" + sstr[1];
                }
            }
            return re;
        }

        public static string ColourParameterView(string arr)
        {
            var re = "";
            if (!string.IsNullOrEmpty(arr))
            {
                // The leading '|' makes an empty first element, so "|255|0|10" splits into 4 parts
                // and becomes "R:255;G:0;B:10". Three parts give X and Y unscaled, and any other
                // count gives "".
                var str = arr.ArraySplit();
                if (str.Length == 3)
                {
                    re = "X:" + str[1] + ";Y:" + str[2];
                }
                if (str.Length == 4)
                {
                    re = "R:" + str[1] + ";G:" + str[2] + ";B:" + str[3];

                }
                if (str.Length == 5)
                {
                    re = "R:" + str[1] + ";G:" + str[2] + ";B:" + str[3] + ";W:" + str[4];

                }
            }
            return re;
        }

        public static string ColourRGB(ColourModel colour)
        {
            // Only R, G and B are used; X, Y and W are dropped.
            return ColourRGB(colour.ColorR, colour.ColorG, colour.ColorB);
        }

        /// <summary>
        /// 此处调用使用Colour拼写的字符串，有x,y,r,g,b
        /// </summary>
        /// <param name="colour"></param>
        /// <returns></returns>
        public static ColourModel Colour(string colour)
        {
            ColourModel co = new ColourModel();
            if (!string.IsNullOrEmpty(colour))
            {
                // The part count picks the fields: 3 fills X and Y, 4 fills R, G and B, and 5 adds
                // W. Other fields keep the ColourModel defaults, and a non-numeric part makes
                // Parse throw.
                var str = colour.ArraySplit();
                if (str.Length == 3)
                {
                    co.ColorX = double.Parse(str[1]);
                    co.ColorY = double.Parse(str[2]);
                }
                if (str.Length == 4)
                {
                    co.ColorR = int.Parse(str[1]);
                    co.ColorG = int.Parse(str[2]);
                    co.ColorB = int.Parse(str[3]);
                }
                if (str.Length == 5)
                {
                    co.ColorR = int.Parse(str[1]);
                    co.ColorG = int.Parse(str[2]);
                    co.ColorB = int.Parse(str[3]);
                    co.ColorW = int.Parse(str[4]);
                }
            }
            return co;
        }

        public static ColourModel ColourRGBW(string colour)
        {
            ColourModel co = new ColourModel();
            if (!string.IsNullOrEmpty(colour))
            {
                // Reads display form by position, not by label: 2 parts fill X and Y, 3 fill R, G
                // and B, and 4 add W. "G:1;R:2;B:3" therefore puts 1 into ColorR.
                var str = colour.DataFrameSplit();
                if (str.Length == 2)
                {
                    co.ColorX = double.Parse(str[0].DataSplit()[1]);
                    co.ColorY = double.Parse(str[1].DataSplit()[1]);

                }
                if (str.Length == 3)
                {
                    co.ColorR = int.Parse(str[0].DataSplit()[1]);
                    co.ColorG = int.Parse(str[1].DataSplit()[1]);
                    co.ColorB = int.Parse(str[2].DataSplit()[1]);

                }
                if (str.Length == 4)
                {
                    co.ColorR = int.Parse(str[0].DataSplit()[1]);
                    co.ColorG = int.Parse(str[1].DataSplit()[1]);
                    co.ColorB = int.Parse(str[2].DataSplit()[1]);
                    co.ColorW = int.Parse(str[3].DataSplit()[1]);
                }
            }
            return co;
        }


        /// <summary>
        /// 通用RBGW颜色
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="w"></param>
        /// <returns></returns>
        public static string ColourRGBW(string r, string g, string b,string w)
        {
            return "R:" + r + ";G:" + g + ";B:" + b + ";W:" + w;
        }
        /// <summary>
        /// 通用RBGW颜色
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="w"></param>
        /// <returns></returns>
        public static string ColourRGBW(int r, int g, int b, int w)
        {
            return string.Format("R:{0};G:{1};B:{2};W:{3}", r, g, b, w);
        }
        public static string ColourRGBWParameter(int r, int g, int b, int w)
        {
            // The leading '|' gives the five-part shape that Colour and ColourViewString expect
            // for RGBW.
            return string.Format("|{0}|{1}|{2}|{3}", r, g, b, w);
        }

        public static string ColourRGBW(ColourModel colour)
        {
            return ColourRGBW(colour.ColorR, colour.ColorG, colour.ColorB, colour.ColorW);
        }

        /// <summary>
        ///  热抗UI显示颜色格式  |X|Y|、|R|G|B|W|
        /// </summary>
        /// <param name="colour"></param>
        /// <returns></returns>
        public static string ColourViewString(string colour)
        {
            var colortemp = colour?.Split('|');
            var s = "";

            if (colortemp?.Length == 3)
            {
                s = "X:" + colortemp[1] + ";Y:" + colortemp[2];
                // An X above 1 is taken as a scaled integer, and both values are divided by
                // XyConvertValue: "|3127|3290" shows as X:0.3127;Y:0.329, while "|0.31|0.33" is
                // shown as given. Only X is tested, so Y is scaled along with it.
                if (double.Parse(colortemp[1]) > 1)
                {
                    s = string.Format("X:{0};Y:{1}", double.Parse(colortemp[1]) / DcaConfiguration.XyConvertValue, double.Parse(colortemp[2]) / DcaConfiguration.XyConvertValue);
                }
            }
            if (colortemp?.Length == 4)
            {
                s = "R:" + colortemp[1] + ";G:" + colortemp[2] + ";B:" + colortemp[3];

            }
            if (colortemp?.Length == 5)
            {
                s = "R:" + colortemp[1] + ";G:" + colortemp[2] + ";B:" + colortemp[3] + ";W:" + colortemp[4];

            }
            return s;
        }

        #endregion

        #region 动态颜色UI
        /// <summary>
        /// 根据色温变化颜色值--滑动
        /// </summary>
        /// <param name="kelvin"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static System.Windows.Media.Color CalculateColorFromTemperature(double kelvin,double minValue,double maxValue)
        {
            // 确保色温在合理范围内
            kelvin = Clamp(kelvin, minValue, maxValue);

            // 计算色温比例
            double temperatureRatio = (kelvin - minValue) / (maxValue - minValue);

            // 进行色彩插值
            System.Windows.Media.Color warmColor = System.Windows.Media.Color.FromRgb(255, 150, 50);
            // Ratio 0 gives the warm colour and ratio 1 the cool one. With min 2700, max 6500 and
            // kelvin 4600, the ratio is 0.5, which gives R 152, G 185, B 152.
            System.Windows.Media.Color coolColor = System.Windows.Media.Color.FromRgb(50, 220, 255);

            return InterpolateColor(warmColor, coolColor, temperatureRatio);
        }

        /// <summary>
        /// 根据色温变化颜色值--锁定更新
        /// </summary>
        /// <param name="skelvin"></param>
        /// <param name="sminValue"></param>
        /// <param name="smaxValue"></param>
        /// <returns></returns>
        public static System.Windows.Media.Color CalculateColorFromTemperature(string skelvin
, string sminValue, string smaxValue)
        {
            // Any empty input gives white before parsing. Otherwise the values are parsed and
            // handled like the double overload, and non-numeric text makes Parse throw.
            if (string.IsNullOrEmpty(skelvin) || string.IsNullOrEmpty(sminValue) || string.IsNullOrEmpty(smaxValue))
            {
                return System.Windows.Media.Color.FromRgb(255, 255, 255);
            }
            var kelvin = double.Parse(skelvin);
            var minValue = double.Parse(sminValue);
            var maxValue = double.Parse(smaxValue);

            // 确保色温在合理范围内
            kelvin = Clamp(kelvin, minValue, maxValue);

            // 计算色温比例
            double temperatureRatio = (kelvin - minValue) / (maxValue - minValue);

            // 进行色彩插值
            System.Windows.Media.Color warmColor = System.Windows.Media.Color.FromRgb(255, 150, 50);
            System.Windows.Media.Color coolColor = System.Windows.Media.Color.FromRgb(50, 220, 255);

            return InterpolateColor(warmColor, coolColor, temperatureRatio);
        }
        /// <summary>
        /// 颜色插值--使用线性插值
        /// </summary>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <param name="ratio">该值越大则值越接近color2</param>
        /// <returns></returns>
        private static System.Windows.Media.Color InterpolateColor(System.Windows.Media.Color color1, System.Windows.Media.Color color2, double ratio)
        {
            // 使用线性插值
            byte r = (byte)(color1.R + (color2.R - color1.R) * ratio);
            // Each channel moves linearly from color1 toward color2, and the byte cast drops the
            // fraction. Both callers clamp first, so the ratio stays within 0 to 1 and every
            // channel stays inside byte range.
            byte g = (byte)(color1.G + (color2.G - color1.G) * ratio);
            byte b = (byte)(color1.B + (color2.B - color1.B) * ratio);

            return System.Windows.Media.Color.FromRgb(r, g, b);
        }

        /// <summary>
        /// 确保色温在合理范围内
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static double Clamp(double value, double min, double max)
        {
            // Clamp(12000, 1000, 10000) gives 10000, and Clamp(500, 1000, 10000) gives 1000.
            return value < min ? min : (value > max ? max : value);
        }
        #endregion

    }
}
