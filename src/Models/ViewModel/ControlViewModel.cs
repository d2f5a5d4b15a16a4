/*
 * Holds the state that a light-control view binds to: the switch, colour-temperature and colour
 * values as strings, whether the colour-temperature and colour parts are visible, and a
 * ColourModel for the colour. Each setter stores its value and then calls OnPropertyChanged with
 * its own property name. None of them compares the new value with the old one, so every assignment
 * notifies, even one that changes nothing.
 */
using DaliGatewayConfiguration.Models.Model;
using System.Windows;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class ControlViewModel : ViewModelBase
    {
        private string switchStatus;
        /// <summary>
        /// 开关状态
        /// </summary>
        public string SwitchStatus
        {
            get { return switchStatus; }
            set
            {
                switchStatus = value;
                OnPropertyChanged(nameof(SwitchStatus));
            }
        }

        /// <summary>
        /// Until it is set, this holds Visibility.Visible, the zero value of that enum, so the
        /// colour-temperature part is visible by default.
        /// </summary>
        private Visibility isColourTemperature;
        /// <summary>
        /// 是否显示色温
        /// </summary>
        public Visibility IsColourTemperature
        {
            get { return isColourTemperature; }
            set
            {
                isColourTemperature = value;
                OnPropertyChanged(nameof(IsColourTemperature));
            }
        }

        /// <summary>
        /// Like isColourTemperature, this starts as Visibility.Visible, so the colour part is
        /// visible until a caller sets it.
        /// </summary>
        private Visibility isColour;
        /// <summary>
        /// 是否显示颜色
        /// </summary>
        public Visibility IsColour
        {
            get { return isColour; }
            set
            {
                isColour = value;
                OnPropertyChanged(nameof(IsColour));
            }
        }

        /// <summary>
        /// The string fields start as null, so a view bound to them gets null until a value is
        /// assigned.
        /// </summary>
        private string colourTemperatureControl;
        /// <summary>
        /// 色温值
        /// </summary>
        public string ColourTemperatureControl
        {
            get { return colourTemperatureControl; }
            set
            {
                colourTemperatureControl = value;
                OnPropertyChanged(nameof(ColourTemperatureControl));
            }
        }

        private string colourTemperatureControlBackground;
        /// <summary>
        /// 色温背景色
        /// </summary>
        public string ColourTemperatureControlBackground
        {
            get { return colourTemperatureControlBackground; }
            set
            {
                colourTemperatureControlBackground = value;
                OnPropertyChanged(nameof(ColourTemperatureControlBackground));
            }
        }

        private string colourControl;
        /// <summary>
        /// 颜色值
        /// </summary>
        public string ColourControl
        {
            get { return colourControl; }
            set
            {
                colourControl = value;
                OnPropertyChanged(nameof(ColourControl));
            }
        }

        /// <summary>
        /// Starts as a new ColourModel rather than null, so a binding to its members has an object
        /// before any model is assigned.
        /// </summary>
        private ColourModel colourControlModel = new ColourModel();
        /// <summary>
        /// 颜色
        /// </summary>
        public ColourModel ColourControlModel
        {
            get { return colourControlModel; }
            set
            {
                colourControlModel = value;
                OnPropertyChanged(nameof(ColourControlModel));
            }
        }
    }
}
