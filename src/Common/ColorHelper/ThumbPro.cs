using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DaliGatewayConfiguration.Common.ColorHelper
{
    /// <summary>
    /// 取色滑块：铺满所在 Grid，内含可拖动的小圆点，拖动时按圆点中心占控件大小的比例通知
    /// </summary>
    public class ThumbPro : UserControl
    {
        public delegate void ThumbValueChanged(double xpercent, double ypercent);

        public event ThumbValueChanged ValueChanged;

        private readonly Thumb thumb;

        public ThumbPro()
        {
            var ellipse = new FrameworkElementFactory(typeof(Ellipse));
            ellipse.SetValue(Shape.FillProperty, Brushes.Transparent);
            ellipse.SetValue(Shape.StrokeProperty, Brushes.White);
            ellipse.SetValue(Shape.StrokeThicknessProperty, 2.0);
            thumb = new Thumb { Width = 12, Height = 12, Template = new ControlTemplate(typeof(Thumb)) { VisualTree = ellipse } };
            thumb.DragDelta += Thumb_DragDelta;
            var canvas = new Canvas { Background = Brushes.Transparent };
            canvas.Children.Add(thumb);
            Content = canvas;
            Top = -Yoffset;
            Left = -Xoffset;
        }

        /// <summary>
        /// 圆点半宽
        /// </summary>
        public double Xoffset => thumb.Width / 2;

        /// <summary>
        /// 圆点半高
        /// </summary>
        public double Yoffset => thumb.Height / 2;

        public double Left
        {
            get { return Canvas.GetLeft(thumb); }
            set { Canvas.SetLeft(thumb, value); }
        }

        public double Top
        {
            get { return Canvas.GetTop(thumb); }
            set { Canvas.SetTop(thumb, value); }
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (ActualWidth <= 0 || ActualHeight <= 0) return;
            Left = Math.Max(-Xoffset, Math.Min(ActualWidth - Xoffset, Left + e.HorizontalChange));
            Top = Math.Max(-Yoffset, Math.Min(ActualHeight - Yoffset, Top + e.VerticalChange));
            ValueChanged?.Invoke((Left + Xoffset) / ActualWidth, (Top + Yoffset) / ActualHeight);
        }
    }
}
