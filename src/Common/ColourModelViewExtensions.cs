/*
 * Turns a pipe-separated colour string into a display string: three parts give scaled X/Y, four
 * give R/G/B, five give R/G/B/W.
 */
using System;

namespace DaliGatewayConfiguration.Common
{
    public static class ColourModelViewExtensions
    {
        public static string ColourViewFormat(this string colour)
        {
            var colortemp = colour?.Split('|');
            var s = "";

            if (colortemp?.Length == 3)
            {
                // The empty element before the first '|' is skipped. "|3127|3290" shows as
                // X:0.3127;Y:0.329. Null input or any other part count gives "".
                s = string.Format("X:{0};Y:{1}", double.Parse(colortemp[1]) / DcaConfiguration.XyConvertValue, double.Parse(colortemp[2]) / DcaConfiguration.XyConvertValue);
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
    }
}
