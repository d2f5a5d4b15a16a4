using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using System.Collections.Generic;
using System.Windows.Input;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    /// <summary>
    /// Bindable state for the detail panel of one device. Unlike GlobalDataViewModel, these setters
    /// raise PropertyChanged on every assignment, even when the value is unchanged.
    /// </summary>
    public class DeviceDetailViewModel : ViewModelBase
    {
        private RelayCommand openControlCommand;

        /// <summary>
        /// Gets the open control command.
        /// </summary>
        /// <value>
        /// The open control command.
        /// </value>
        public ICommand OpenControlCommand
        {
            get
            {
                // Created on first access and reused afterwards. Execution goes to the static
                // handler in DeviceManageCommand.
                if (openControlCommand == null)
                    openControlCommand = new RelayCommand(Business.DeviceManage.DeviceManageCommand.OpenControlExecuteCommand);
                return openControlCommand;
            }
        }

        private RelayCommand closeControlCommand;

        /// <summary>
        /// Gets the close control command.
        /// </summary>
        /// <value>
        /// The close control command.
        /// </value>
        public ICommand CloseControlCommand
        {
            get
            {
                // Same lazy pattern as OpenControlCommand, bound to the close handler.
                if (closeControlCommand == null)
                    closeControlCommand = new RelayCommand(Business.DeviceManage.DeviceManageCommand.CloseControlExecuteCommand);
                return closeControlCommand;
            }
        }

        private string switchControl;

        /// <summary>
        /// Gets or sets the switch control.
        /// </summary>
        /// <value>
        /// The switch control.
        /// </value>
        public string SwitchControl
        {
            get => switchControl;
            set
            {
                switchControl = value;
                OnPropertyChanged(nameof(SwitchControl));
            }
        }

        /// <summary>
        /// Only replacing the whole dictionary notifies bindings. Adding or changing entries in
        /// place raises no event, because Dictionary has no change notification.
        /// </summary>
        private Dictionary<int, string> brightnessControl;

        /// <summary>
        /// Gets or sets the brightness control.
        /// </summary>
        /// <value>
        /// The brightness control.
        /// </value>
        public Dictionary<int, string> BrightnessControl
        {
            get => brightnessControl;
            set
            {
                brightnessControl = value;
                OnPropertyChanged(nameof(BrightnessControl));
            }
        }

        /// <summary>
        /// Starts as a new instance, so bindings see an object rather than null until a setter
        /// assigns one.
        /// </summary>
        private ColourModel colourControlModel = new ColourModel();
        /// <summary>
        /// Gets or sets the colour control.
        /// </summary>
        /// <value>
        /// The colour control.
        /// </value>
        public ColourModel ColourControlModel
        {
            get => colourControlModel;
            set
            {
                colourControlModel = value;
                OnPropertyChanged(nameof(ColourControlModel));
            }
        }

        /// <summary>
        /// Kept apart from ColourControlModel. Setting either one never updates the other.
        /// </summary>
        private string colourControl;

        /// <summary>
        /// Gets or sets the colour control.
        /// </summary>
        /// <value>
        /// The colour control.
        /// </value>
        public string ColourControl
        {
            get => colourControl;
            set
            {
                colourControl = value;
                OnPropertyChanged(nameof(ColourControl));
            }
        }

        private string colourTemperatureControl;

        /// <summary>
        /// Gets or sets the colour temperature control.
        /// </summary>
        /// <value>
        /// The colour temperature control.
        /// </value>
        public string ColourTemperatureControl
        {
            get => colourTemperatureControl;
            set
            {
                colourTemperatureControl = value;
                OnPropertyChanged(nameof(ColourTemperatureControl));
            }
        }

        private string colourTemperatureControlBackground;

        /// <summary>
        /// Gets or sets the colour temperature control background.
        /// </summary>
        /// <value>
        /// The colour temperature control background.
        /// </value>
        public string ColourTemperatureControlBackground
        {
            get => colourTemperatureControlBackground;
            set
            {
                colourTemperatureControlBackground = value;
                OnPropertyChanged(nameof(ColourTemperatureControlBackground));
            }
        }

        private string powerOnBrightness;

        /// <summary>
        /// Gets or sets the power on brightness.
        /// </summary>
        /// <value>
        /// The power on brightness.
        /// </value>
        public string PowerOnBrightness
        {
            get => powerOnBrightness;
            set
            {
                powerOnBrightness = value;
                OnPropertyChanged(nameof(PowerOnBrightness));
            }
        }

        private string powerOffBrightness;

        /// <summary>
        /// Gets or sets the power off brightness.
        /// </summary>
        /// <value>
        /// The power off brightness.
        /// </value>
        public string PowerOffBrightness
        {
            get => powerOffBrightness;
            set
            {
                powerOffBrightness = value;
                OnPropertyChanged(nameof(PowerOffBrightness));
            }
        }

        private string fadeTime;

        /// <summary>
        /// Gets or sets the fade time.
        /// </summary>
        /// <value>
        /// The fade time.
        /// </value>
        public string FadeTime
        {
            get => fadeTime;
            set
            {
                fadeTime = value;
                OnPropertyChanged(nameof(FadeTime));
            }
        }

        private string minPhysicalBrightness;

        /// <summary>
        /// Gets or sets the minimum physical brightness.
        /// </summary>
        /// <value>
        /// The minimum physical brightness.
        /// </value>
        public string MinPhysicalBrightness
        {
            get => minPhysicalBrightness;
            set
            {
                // The setter appends " %", so the getter returns the decorated text. For example,
                // set "10" and get back "10 %". Writing the getter's value back gives "10 % %".
                minPhysicalBrightness = value + " %";
                OnPropertyChanged(nameof(MinPhysicalBrightness));
            }
        }

        private string maxBrightness;

        /// <summary>
        /// Gets or sets the maximum brightness.
        /// </summary>
        /// <value>
        /// The maximum brightness.
        /// </value>
        public string MaxBrightness
        {
            get => maxBrightness;
            set
            {
                maxBrightness = value;
                OnPropertyChanged(nameof(MaxBrightness));
            }
        }

        private string minBrightness;

        /// <summary>
        /// Gets or sets the minimum brightness.
        /// </summary>
        /// <value>
        /// The minimum brightness.
        /// </value>
        public string MinBrightness
        {
            get => minBrightness;
            set
            {
                minBrightness = value;
                OnPropertyChanged(nameof(MinBrightness));
            }
        }

        /// <summary>
        /// Starts as a new instance. OpenColour is a separate string and is not kept in step with
        /// this model.
        /// </summary>
        private ColourModel openColourModel = new ColourModel();

        /// <summary>
        /// Gets or sets the open colour.
        /// </summary>
        /// <value>
        /// The open colour.
        /// </value>
        public ColourModel OpenColourModel
        {
            get => openColourModel;
            set
            {
                openColourModel = value;
                OnPropertyChanged(nameof(OpenColourModel));
            }
        }

        private string openColour;

        /// <summary>
        /// Gets or sets the open colour.
        /// </summary>
        /// <value>
        /// The open colour.
        /// </value>
        public string OpenColour
        {
            get => openColour;
            set
            {
                openColour = value;
                OnPropertyChanged(nameof(OpenColour));
            }
        }

        /// <summary>
        /// Starts as a new instance. OfflineColour is a separate string and is not kept in step
        /// with this model.
        /// </summary>
        private ColourModel offColourModel = new ColourModel();

        /// <summary>
        /// Gets or sets the offline colour.
        /// </summary>
        /// <value>
        /// The offline colour.
        /// </value>
        public ColourModel OffColourModel
        {
            get => offColourModel;
            set
            {
                offColourModel = value;
                OnPropertyChanged(nameof(OffColourModel));
            }
        }

        private string offlineColour;

        /// <summary>
        /// Gets or sets the offline colour.
        /// </summary>
        /// <value>
        /// The offline colour.
        /// </value>
        public string OfflineColour
        {
            get => offlineColour;
            set
            {
                offlineColour = value;
                OnPropertyChanged(nameof(OfflineColour));
            }
        }

        private string openColourTemperature;

        /// <summary>
        /// Gets or sets the open colour temperature.
        /// </summary>
        /// <value>
        /// The open colour temperature.
        /// </value>
        public string OpenColourTemperature
        {
            get => openColourTemperature;
            set
            {
                openColourTemperature = value;
                OnPropertyChanged(nameof(OpenColourTemperature));
            }
        }

        /// <summary>
        /// Each colour temperature value has its own Background string. Setting the value never
        /// changes its background, so callers set both.
        /// </summary>
        private string openColourTemperatureBackground;

        /// <summary>
        /// Gets or sets the open colour temperature background.
        /// </summary>
        /// <value>
        /// The open colour temperature background.
        /// </value>
        public string OpenColourTemperatureBackground
        {
            get => openColourTemperatureBackground;
            set
            {
                openColourTemperatureBackground = value;
                OnPropertyChanged(nameof(OpenColourTemperatureBackground));
            }
        }

        private string maxColourTemperature;

        /// <summary>
        /// Gets or sets the maximum colour temperature.
        /// </summary>
        /// <value>
        /// The maximum colour temperature.
        /// </value>
        public string MaxColourTemperature
        {
            get => maxColourTemperature;
            set
            {
                maxColourTemperature = value;
                OnPropertyChanged(nameof(MaxColourTemperature));
            }
        }

        private string maxColourTemperatureBackground;

        /// <summary>
        /// Gets or sets the maximum colour temperature background.
        /// </summary>
        /// <value>
        /// The maximum colour temperature background.
        /// </value>
        public string MaxColourTemperatureBackground
        {
            get => maxColourTemperatureBackground;
            set
            {
                maxColourTemperatureBackground = value;
                OnPropertyChanged(nameof(MaxColourTemperatureBackground));
            }
        }

        private string minColourTemperature;

        /// <summary>
        /// Gets or sets the minimum colour temperature.
        /// </summary>
        /// <value>
        /// The minimum colour temperature.
        /// </value>
        public string MinColourTemperature
        {
            get => minColourTemperature;
            set
            {
                minColourTemperature = value;
                OnPropertyChanged(nameof(MinColourTemperature));
            }
        }

        private string minColourTemperatureBackground;

        /// <summary>
        /// Gets or sets the minimum colour temperature background.
        /// </summary>
        /// <value>
        /// The minimum colour temperature background.
        /// </value>
        public string MinColourTemperatureBackground
        {
            get => minColourTemperatureBackground;
            set
            {
                minColourTemperatureBackground = value;
                OnPropertyChanged(nameof(MinColourTemperatureBackground));
            }
        }

        private string maxPhyColourTemperature;

        /// <summary>
        /// Gets or sets the maximum physical colour temperature.
        /// </summary>
        /// <value>
        /// The maximum physical colour temperature.
        /// </value>
        public string MaxPhyColourTemperature
        {
            get => maxPhyColourTemperature;
            set
            {
                maxPhyColourTemperature = value;
                OnPropertyChanged(nameof(MaxPhyColourTemperature));
            }
        }

        private string maxPhyColourTemperatureBackground;

        /// <summary>
        /// Gets or sets the maximum physical colour temperature background.
        /// </summary>
        /// <value>
        /// The maximum physical colour temperature background.
        /// </value>
        public string MaxPhyColourTemperatureBackground
        {
            get => maxPhyColourTemperatureBackground;
            set
            {
                maxPhyColourTemperatureBackground = value;
                OnPropertyChanged(nameof(MaxPhyColourTemperatureBackground));
            }
        }

        private string minPhyColourTemperature;

        /// <summary>
        /// Gets or sets the minimum physical colour temperature.
        /// </summary>
        /// <value>
        /// The minimum physical colour temperature.
        /// </value>
        public string MinPhyColourTemperature
        {
            get => minPhyColourTemperature;
            set
            {
                minPhyColourTemperature = value;
                OnPropertyChanged(nameof(MinPhyColourTemperature));
            }
        }

        private string minPhyColourTemperatureBackground;

        /// <summary>
        /// Gets or sets the minimum physical colour temperature background.
        /// </summary>
        /// <value>
        /// The minimum physical colour temperature background.
        /// </value>
        public string MinPhyColourTemperatureBackground
        {
            get => minPhyColourTemperatureBackground;
            set
            {
                minPhyColourTemperatureBackground = value;
                OnPropertyChanged(nameof(MinPhyColourTemperatureBackground));
            }
        }

        /// <summary>
        /// Held apart from OpenColourModel. Changing the model does not refresh this text.
        /// </summary>
        private string openColourModelTempeHex;

        /// <summary>
        /// Gets or sets the open colour model tempe hexadecimal.
        /// </summary>
        /// <value>
        /// The open colour model tempe hexadecimal.
        /// </value>
        public string OpenColourModelTempeHex
        {
            get => openColourModelTempeHex;
            set
            {
                openColourModelTempeHex = value;
                OnPropertyChanged(nameof(OpenColourModelTempeHex));
            }
        }

        private string offlineColourTemperature;

        /// <summary>
        /// Gets or sets the offline colour temperature.
        /// </summary>
        /// <value>
        /// The offline colour temperature.
        /// </value>
        public string OfflineColourTemperature
        {
            get => offlineColourTemperature;
            set
            {
                offlineColourTemperature = value;
                OnPropertyChanged(nameof(OfflineColourTemperature));
            }
        }

        private string offlineColourTemperatureBackground;

        /// <summary>
        /// Gets or sets the offline colour temperature background.
        /// </summary>
        /// <value>
        /// The offline colour temperature background.
        /// </value>
        public string OfflineColourTemperatureBackground
        {
            get => offlineColourTemperatureBackground;
            set
            {
                offlineColourTemperatureBackground = value;
                OnPropertyChanged(nameof(OfflineColourTemperatureBackground));
            }
        }

        private string ecgName;

        /// <summary>
        /// Gets or sets the ecg name.
        /// </summary>
        /// <value>
        /// The ecg name.
        /// </value>
        public string EcgName
        {
            get => ecgName;
            set
            {
                ecgName = value;
                OnPropertyChanged(nameof(EcgName));
            }
        }

        private string deviceAddress;

        /// <summary>
        /// Gets or sets the device address.
        /// </summary>
        /// <value>
        /// The device address.
        /// </value>
        public string DeviceAddress
        {
            get => deviceAddress;
            set
            {
                // The field is stored before parsing. If parsing throws, DeviceAddress keeps the
                // new text but ViewAddress keeps its old value and no notification is raised.
                deviceAddress = value;
                // ViewAddress is the parsed address plus one, for example "0" gives "1" and "15"
                // gives "16". Null or non-numeric text makes int.Parse throw.
                ViewAddress = (int.Parse(deviceAddress) + 1).ToString();
                OnPropertyChanged(nameof(DeviceAddress));
            }
        }

        private string viewAddress;

        /// <summary>
        /// Gets or sets the view address.
        /// </summary>
        /// <value>
        /// The view address.
        /// </value>
        public string ViewAddress
        {
            get => viewAddress;
            set
            {
                viewAddress = value;
                OnPropertyChanged(nameof(ViewAddress));
            }
        }

        private string channel;

        /// <summary>
        /// Gets or sets the channel.
        /// </summary>
        /// <value>
        /// The channel.
        /// </value>
        public string Channel
        {
            get => channel;
            set
            {
                channel = value;
                OnPropertyChanged(nameof(Channel));
            }
        }

        private string deviceType;

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public string DeviceType
        {
            get => deviceType;
            set
            {
                deviceType = value;
                OnPropertyChanged(nameof(DeviceType));
            }
        }

        private string colourType;

        /// <summary>
        /// Gets or sets the type of the colour.
        /// </summary>
        /// <value>
        /// The type of the colour.
        /// </value>
        public string ColourType
        {
            get => colourType;
            set
            {
                colourType = value;
                OnPropertyChanged(nameof(ColourType));
            }
        }

        /// <summary>
        /// Gets or sets the type of the colour.
        /// </summary>
        /// <value>
        /// The type of the colour.
        /// </value>
        public string ColourTypeName
        {
            get
            {
                // Recomputed from colourType on every read. The ColourType setter does not notify
                // this property.
                return EnumExtensions.ToDescriptionString(EnumExtensions.StringToEnum(colourType));

            }
            set
            {
                // Stores nothing. Assigning any value only tells bindings to re-read the name from
                // colourType.
                OnPropertyChanged(nameof(ColourTypeName));
            }
        }

        private string closeBrightness;

        /// <summary>
        /// Gets or sets the close brightness.
        /// </summary>
        /// <value>
        /// The close brightness.
        /// </value>
        public string CloseBrightness
        {
            get => closeBrightness;
            set
            {
                closeBrightness = value;
                OnPropertyChanged(nameof(CloseBrightness));
            }
        }

        /// <summary>
        /// Starts at -1, not 0, so a curve that was never assigned reads as -1.
        /// </summary>
        private int dimmingCurve = -1;

        /// <summary>
        /// Gets or sets the dimming curve.
        /// </summary>
        /// <value>
        /// The dimming curve.
        /// </value>
        public int DimmingCurve
        {
            get => dimmingCurve;
            set
            {
                dimmingCurve = value;
                OnPropertyChanged(nameof(DimmingCurve));
            }
        }
    }
}
