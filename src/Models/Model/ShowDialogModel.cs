/*
 * Data for a device dialog: channel, address, visibility, and current and previous colour,
 * colour-temperature and brightness values. The two colour-temperature limits are public fields,
 * not properties, and each new instance copies them from DcaConfiguration when it is created.
 */
using System.Windows;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;

namespace DaliGatewayConfiguration.Models.Model
{
    public class ShowDialogModel
    {
        public string Chl { get; set; }

        public string Adr { get; set; }

        public Visibility IsVisibility { get; set; }

        public ColourModel CurrentColourVal { get; set; }

        public ColourModel LastTimeColourVal { get; set; }

        public string CurrentColorTemperatureVal { get; set; }

        public int MinColorTemperatureVal = DcaConfiguration.MinColourTemperatureValue;

        public int MaxColorTemperatureVal = DcaConfiguration.MaxColourTemperatureValue;

        public string LastTimeColorTemperatureVal { get; set; }

        public string CurrentBrightnessVal { get; set; }

        public string LastTimeBrightnessVal { get; set; }

        public DeviceTypeEnum DeviceType { get; set; }
    }
}
