/*
 * Plain container for one colour temperature value as a double, with no change notification.
 */
using DaliGatewayConfiguration.Models.ViewModel;

namespace DaliGatewayConfiguration.Models.Model
{
    public class ColourTemperatureModel
    {
        public double ColourTemperatureValue {
            get;
            set;
        }
    }
}
