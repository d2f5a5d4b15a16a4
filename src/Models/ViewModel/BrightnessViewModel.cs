/*
 * Holds one brightness value for binding, calling OnPropertyChanged with the property name on
 * every set, even when the new value equals the old one.
 */
namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class BrightnessViewModel : ViewModelBase
    {
        private double brightnessVal;
        /// <summary>
        /// 亮度值
        /// </summary>
        public double BrightnessVal
        {
            get { return brightnessVal; }
            set
            {
                brightnessVal = value;
                OnPropertyChanged(nameof(BrightnessVal));
            }
        }
    }
}
