/*
 * Holds one scene stored on a device: its number, brightness, colour channels, colour temperature
 * and X/Y values, all as strings, with IsEnabled as an int.
 */
namespace DaliGatewayConfiguration.Models.Model
{
    public class DeviceSceneModel
    {
        public string No
        {
            get;
            set;
        }

        public string Brightness
        {
            get;
            set;
        }

        public string ColourR
        {
            get;
            set;
        }

        public string ColourG
        {
            get;
            set;
        }

        public string ColourB
        {
            get;
            set;
        }

        public string ColourW
        {
            get;
            set;
        }

        public string ColourTemperature
        {
            get;
            set;
        }

        public string ColourX
        {
            get;
            set;
        }

        public string ColourY
        {
            get;
            set;
        }

        /// <summary>
        /// ColourA is a public field rather than a property and defaults to 255 for every new
        /// scene.
        /// </summary>
        public int ColourA = 255;

        public int IsEnabled
        {
            get;
            set;
        }
    }
}
