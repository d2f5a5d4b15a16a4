using System;
using System.Windows.Media;

namespace DaliGatewayConfiguration.Common.ColorHelper
{
    /// <summary>
    /// HSBA 颜色：色调 H 0-360，饱和度 S、亮度 B、透明度 A 0-1
    /// </summary>
    public class HsbaColor
    {
        public double H { get; }
        public double S { get; }
        public double B { get; }
        public double A { get; }

        public HsbaColor(double h, double s, double b, double a)
        {
            H = h;
            S = s;
            B = b;
            A = a;
        }

        public RgbaColor RgbaColor
        {
            get
            {
                double c = B * S;
                double hh = (H % 360) / 60;
                double x = c * (1 - Math.Abs(hh % 2 - 1));
                double r = 0, g = 0, b = 0;
                switch ((int)hh)
                {
                    case 0: r = c; g = x; break;
                    case 1: r = x; g = c; break;
                    case 2: g = c; b = x; break;
                    case 3: g = x; b = c; break;
                    case 4: r = x; b = c; break;
                    default: r = c; b = x; break;
                }
                double m = B - c;
                return new RgbaColor((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255), (int)Math.Round(A * 255));
            }
        }

        public SolidColorBrush SolidColorBrush => RgbaColor.SolidColorBrush;
    }
}
