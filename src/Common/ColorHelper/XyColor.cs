using System;

namespace DaliGatewayConfiguration.Common.ColorHelper
{
    /// <summary>
    /// CIE 1931 xy 色坐标转 RGB（亮度 Y=1，sRGB）
    /// </summary>
    public class XyColor
    {
        public double R { get; }
        public double G { get; }
        public double B { get; }

        public XyColor(double x, double y)
        {
            if (y <= 0) return;
            double X = x / y, Z = (1 - x - y) / y;
            double r = 3.2406 * X - 1.5372 - 0.4986 * Z;
            double g = -0.9689 * X + 1.8758 + 0.0415 * Z;
            double b = 0.0557 * X - 0.2040 + 1.0570 * Z;
            double max = Math.Max(r, Math.Max(g, b));
            if (max > 1)
            {
                r /= max; g /= max; b /= max;
            }
            R = Gamma(r) * 255;
            G = Gamma(g) * 255;
            B = Gamma(b) * 255;
        }

        private static double Gamma(double value)
        {
            value = Math.Max(0, value);
            return value <= 0.0031308 ? 12.92 * value : 1.055 * Math.Pow(value, 1 / 2.4) - 0.055;
        }

        /// <summary>
        /// "X:x;Y:y" 转 {x, y}，为空时 {0, 0}
        /// </summary>
        public static double[] ColourToDouble(string colour)
        {
            var xy = new double[2];
            if (string.IsNullOrEmpty(colour)) return xy;
            var items = colour.DataFrameSplit();
            for (int i = 0; i < items.Length && i < 2; i++)
            {
                var kv = items[i].DataSplit();
                if (kv.Length > 1) double.TryParse(kv[1], out xy[i]);
            }
            return xy;
        }
    }
}
