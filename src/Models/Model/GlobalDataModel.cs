/*
 * Process-wide static state shared by the program. It holds receive and send queues of KNX
 * messages, bags of device cards overall, per channel and for sensors, the ETS ECG and group
 * lists, a rolling session ID and three bool flags. The queues and device bags are concurrent
 * collections, while the ETS lists and DeviceClashAddress are ordinary collections.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DaliGatewayConfiguration.Models.Model
{
    public class GlobalDataModel
    {
        private static int sessionId = 0;
        /// <summary>
        /// Returns 0 to 249 in turn. After 249 is returned the counter holds 250, so the next read
        /// resets it and returns 0.
        /// </summary>
        public static int GetSessionId { get {
                if (sessionId == 250) sessionId = 0;
                return sessionId++;
            } }

        public static ConcurrentQueue<KnxMessageModel<byte[]>> RecQueue = new ConcurrentQueue<KnxMessageModel<byte[]>>();

        public static ConcurrentQueue<KnxMessageModel<string>> SendQueue = new ConcurrentQueue<KnxMessageModel<string>>();

        public static ConcurrentBag<DeviceInfoModel> DeviceInfoList = new ConcurrentBag<DeviceInfoModel>();

        public static ConcurrentBag<DeviceInfoModel> ChannelADeviceInfoList = new ConcurrentBag<DeviceInfoModel>();

        public static ConcurrentBag<DeviceInfoModel> ChannelBDeviceInfoList = new ConcurrentBag<DeviceInfoModel>();

        public static ConcurrentBag<DeviceInfoModel> DeviceSensorInfo = new ConcurrentBag<DeviceInfoModel>();

        public static ObservableCollection<EtsEcgModel> DeviceClashAddress = new ObservableCollection<EtsEcgModel>();

        public static List<EtsEcgModel> EtsEcgList = new List<EtsEcgModel>();

        public static List<EtsGroupModel> EtsGroupList = new List<EtsGroupModel>();

        /// <summary>
        /// Replaces the queues, DeviceInfoList, DeviceClashAddress and EtsEcgList with new empty
        /// instances, so code still holding the old references keeps the old contents. The channel
        /// bags, DeviceSensorInfo, EtsGroupList and the flags are left as they are.
        /// </summary>
        public static void Clear()
        {
            RecQueue = new ConcurrentQueue<KnxMessageModel<byte[]>>();
            SendQueue = new ConcurrentQueue<KnxMessageModel<string>>();
            DeviceInfoList = new ConcurrentBag<DeviceInfoModel>();
            DeviceClashAddress = new ObservableCollection<EtsEcgModel>();
            EtsEcgList = new List<EtsEcgModel>();
        }

        public static bool StopCode = false;

        public static bool StopUpgrade = false;
        public static bool IsUpgrade = false;
    }
}
