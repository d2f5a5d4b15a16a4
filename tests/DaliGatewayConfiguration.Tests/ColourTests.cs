/*
 * Pins the colour conversions: RGB to HSB and back, hex strings that carry the white channel only
 * for RGBW, and parsing of stored "R:..;G:.." and "X:..;Y:.." strings, where null gives zeros. It
 * also checks xy to RGB at the white point and a red primary, and CommonMethod's "|"-separated
 * parameter format.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Common.ColorHelper;
using DaliGatewayConfiguration.Enums;
using Xunit;

namespace DaliGatewayConfiguration.Tests
{
    public class ColourTests
    {
        [Fact]
        public void PickerConvertsBetweenRgbAndHsb()
        {
            // With G 128 between max 255 and min 0, the hue is 60 × 128 / 255 ≈ 30.1. S and B are
            // 1 because the maximum is 255 and the minimum is 0.
            var hsb = new RgbaColor(255, 128, 0, 255).HsbaColor;
            Assert.Equal(30.1, hsb.H, 1);
            Assert.Equal(1.0, hsb.S, 3);
            Assert.Equal(1.0, hsb.B, 3);

            // B 0.5 gives a maximum of 127.5 and S 0.5 gives a minimum of 63.75. Hue 240 puts the
            // maximum on blue, and rounding gives 128 and 64.
            var rgb = new HsbaColor(240, 0.5, 0.5, 1).RgbaColor;
            Assert.Equal((64, 64, 128, 255), (rgb.R, rgb.G, rgb.B, rgb.A));
        }

        [Fact]
        public void HexStringsCarryWhiteOnlyForRgbw()
        {
            // W is set to 255, yet HexString and the RGB form leave it out; only RGBW appends it
            // as FF.
            var colour = new RgbaColor("1A2B3C") { W = 255 };
            Assert.Equal("#1A2B3C", colour.HexString);
            Assert.Equal("#1A2B3C", colour.ColourHexString(DeviceTypeEnum.RGB));
            Assert.Equal("#1A2B3CFF", colour.ColourHexString(DeviceTypeEnum.RGBW));
        }

        [Fact]
        public void DetailPagesReadStoredColourStrings()
        {
            var rgbw = new RgbaColor("R:10;G:20;B:30;W:40".DataFrameSplit());
            Assert.Equal((10, 20, 30, 40), (rgbw.R, rgbw.G, rgbw.B, rgbw.W));
            // The cast selects the string array constructor; null gives all channels 0.
            var none = new RgbaColor((string[])null);
            Assert.Equal((0, 0, 0), (none.R, none.G, none.B));

            Assert.Equal(new[] { 0.3127, 0.329 }, XyColor.ColourToDouble("X:0.3127;Y:0.329"));
            Assert.Equal(new double[] { 0, 0 }, XyColor.ColourToDouble(null));
        }

        [Fact]
        public void XyWhitePointIsWhiteAndPrimariesStayInGamut()
        {
            var white = new XyColor(0.3127, 0.329);
            // XyColor channels are doubles, so they are rounded before comparing.
            Assert.Equal((255, 255, 255), ((int)System.Math.Round(white.R), (int)System.Math.Round(white.G), (int)System.Math.Round(white.B)));
            var red = new XyColor(0.64, 0.33);
            Assert.True(red.R > 250 && red.G < 5 && red.B < 5);
        }

        [Fact]
        public void CommonMethodBuildsAndReadsColourParameters()
        {
            // Each component is written with a leading "|".
            Assert.Equal("|1|2|3|4", CommonMethod.ColourParameter(CommonMethod.ColourRGBW(1, 2, 3, 4)));
            Assert.Equal("R:1;G:2;B:3", CommonMethod.ColourViewString("|1|2|3"));
            // Three values come back as R, G and B, and two as X and Y scaled by 1/10000 (3127
            // gives 0.3127, 3290 gives 0.329).
            Assert.Equal("X:0.3127;Y:0.329", CommonMethod.ColourViewString("|3127|3290"));
            Assert.Equal("X:0.3127;Y:0.329", "|3127|3290".ColourViewFormat());

            var colour = CommonMethod.Colour("|5|6|7|8");
            Assert.Equal((5, 6, 7, 8), (colour.ColorR, colour.ColorG, colour.ColorB, colour.ColorW));
            // This ColourRGBW overload reads "X:..;Y:.." text into ColorX and ColorY.
            var xy = CommonMethod.ColourRGBW("X:0.3;Y:0.4");
            Assert.Equal((0.3, 0.4), (xy.ColorX, xy.ColorY));
        }
    }
}
