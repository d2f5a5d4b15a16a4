/*
 * Holds one scene entry for display and editing. Names, brightness, colour temperature, colour and
 * the keep flags raise change notifications, while the identifying fields at the end do not.
 * Values stay as assigned strings or flags, and nothing here parses or validates them.
 */
using DaliGatewayConfiguration.Enums;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class SceneManageViewModel : ViewModelBase
    {
        public string Id { get; set; }

        private string noName;
        public string NoName
        {
            get => noName;
            // Unlike the counters in the diagnosis view model, these setters raise a change even
            // when the same value is assigned again.
            set
            {
                noName = value;
                OnPropertyChanged(nameof(NoName));
            }
        }
        private string description;
        public string Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private string brightness;
        public string Brightness
        {
            get => brightness;
            set
            {
                brightness = value;
                OnPropertyChanged(nameof(Brightness));
            }
        }

        private string colourTemperature;
        public string ColourTemperature
        {
            get => colourTemperature;
            set
            {
                colourTemperature = value;
                OnPropertyChanged(nameof(ColourTemperature));
            }
        }

        private string colourTemperatureBackground;
        /// <summary>
        /// Kept apart from ColourTemperature; setting one leaves the other unchanged.
        /// </summary>
        public string ColourTemperatureBackground
        {
            get => colourTemperatureBackground;
            set
            {
                colourTemperatureBackground = value;
                OnPropertyChanged(nameof(ColourTemperatureBackground));
            }
        }

        private string colour;
        public string Colour
        {
            get => colour;
            set
            {
                colour = value;
                OnPropertyChanged(nameof(Colour));
            }
        }

        private bool keepBrightness;
        /// <summary>
        /// Each keep flag is stored on its own; setting it does not change the matching value in
        /// this class.
        /// </summary>
        public bool KeepBrightness
        {
            get => keepBrightness;
            set
            {
                keepBrightness = value;
                OnPropertyChanged(nameof(KeepBrightness));
            }
        }

        private bool keepColourTemperature;
        public bool KeepColourTemperature
        {
            get => keepColourTemperature;
            set
            {
                keepColourTemperature = value;
                OnPropertyChanged(nameof(KeepColourTemperature));
            }
        }

        private bool keepcolour;
        public bool KeepColour
        {
            get => keepcolour;
            set
            {
                keepcolour = value;
                OnPropertyChanged(nameof(KeepColour));
            }
        }
        /// <summary>
        /// These auto-properties raise no notification, so bound views do not see changes made
        /// after binding.
        /// </summary>
        public DeviceTypeEnum DeviceType { get; set; }
        public string Type { get; set; }
        public string Channel { get; set; }
        /// <summary>
        /// SceneId and KnxSceneId are separate strings, and nothing here keeps them in step.
        /// </summary>
        public string SceneId { get; set; }
        public string KnxSceneId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneManageViewModel"/> class.
        /// </summary>
        public SceneManageViewModel()
        {
            
        }
    }
}
