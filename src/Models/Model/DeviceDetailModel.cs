/*
 * Flat record of one device's configuration, plus the group numbers and scenes the device belongs
 * to. Channel, address, brightness limits, colours and colour temperatures are strings, and
 * FadeTime is an int. It has no behaviour beyond default construction.
 */
using System.Collections.Generic;

namespace DaliGatewayConfiguration.Models.Model
{
    public class DeviceDetailModel
    {
        public string Channel { get; set; }

        public string Address { get; set; }

        public string Enable { get; set; }

        public string ReadType { get; set; }

        public string DeviceType { get; set; }

        public string PowerOnBrightness { get; set; }
        public string PowerOffBrightness { get; set; }

        public int FadeTime { get; set; }

        public string MaxBrightness { get; set; }

        public string MinBrightness { get; set; }

        public string MinPhysicalBrightness { get; set; }

        public string OpenColour { get; set; }

        public string OfflineColour { get; set; }

        public string OpenColourTemperature { get; set; }

        public string OfflineColourTemperature { get; set; }

        public List<int> Groups { get; set; }

        public List<DeviceSceneModel> Scenes { get; set; }

        public DeviceDetailModel()
        {
            // Both lists start empty, so callers can add to them without a null check.
            Groups = new List<int>();
            Scenes = new List<DeviceSceneModel>();
        }
    }
}
