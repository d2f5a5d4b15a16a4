/*
 * Bindable state of one firmware upgrade. It holds the device ID and version, the firmware version
 * and bytes with their length, the acknowledgement for each stage, the block being sent, progress
 * counters, a message and a repeat count. The class has no upgrade logic; whatever drives the
 * upgrade writes these properties and a bound view reacts. Each setter stores the value and raises
 * PropertyChanged with no equality check, so rewriting the same value, such as an unchanged ack,
 * still notifies listeners.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using System.Windows;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class UpgradeViewModel: ViewModelBase
    {
        /// <summary>
        /// The string fields start null until first assigned.
        /// </summary>
        private string deviceId;
        public string DeviceId
        {
            get { return deviceId; }
            set { 
                deviceId = value;
                OnPropertyChanged(nameof(DeviceId));
            }
        }

        private string deviceVersion;
        public string DeviceVersion
        {
            get { return deviceVersion; }
            set
            {
                deviceVersion = value;
                OnPropertyChanged(nameof(DeviceVersion));
            }
        }

        private string firmwareVersion;
        public string FirmwareVersion
        {
            get { return firmwareVersion; }
            set
            {
                firmwareVersion = value;
                OnPropertyChanged(nameof(FirmwareVersion));
            }
        }

        /// <summary>
        /// An UpgradeSpaceEnum, not a bool; it starts at the enum's zero value.
        /// </summary>
        private UpgradeSpaceEnum isAmpleSpace;
        public UpgradeSpaceEnum IsAmpleSpace
        {
            get { return isAmpleSpace; }
            set {
                isAmpleSpace = value;
                OnPropertyChanged(nameof(IsAmpleSpace));
            }
        }

        private byte[] firmwareData;
        /// <summary>
        /// The array is kept by reference, so later changes the caller makes to its contents show
        /// through here without any PropertyChanged.
        /// </summary>
        public byte[] FirmwareData
        {
            get { return firmwareData; }
            set {
                firmwareData = value;
                OnPropertyChanged(nameof(FirmwareData));
            }
        }

        /// <summary>
        /// A long, like SendAllDataLen, while the block and current lengths are ints.
        /// </summary>
        private long firmwareLen;
        public long FirmwareLen
        {
            get { return firmwareLen; }
            set
            {
                firmwareLen = value;
                OnPropertyChanged(nameof(FirmwareLen));
            }
        }

        /// <summary>
        /// The five ack fields are separate UpgradeAckEnum values that start at the enum's zero
        /// value and change only by assignment.
        /// </summary>
        private UpgradeAckEnum firmwareInfoAck;
        public UpgradeAckEnum FirmwareInfoAck
        {
            get { return firmwareInfoAck; }
            set
            {
                firmwareInfoAck = value;
                OnPropertyChanged(nameof(FirmwareInfoAck));
            }
        }

        private UpgradeAckEnum firmwareDataAck;
        public UpgradeAckEnum FirmwareDataAck
        {
            get { return firmwareDataAck; }
            set
            {
                firmwareDataAck = value;
                OnPropertyChanged(nameof(FirmwareDataAck));
            }
        }

        private UpgradeAckEnum firmwareFinishAck;
        public UpgradeAckEnum FirmwareFinishAck
        {
            get { return firmwareFinishAck; }
            set
            {
                firmwareFinishAck = value;
                OnPropertyChanged(nameof(FirmwareFinishAck));
            }
        }

        private UpgradeAckEnum firmwareStartAck;
        public UpgradeAckEnum FirmwareStartAck
        {
            get { return firmwareStartAck; }
            set
            {
                firmwareStartAck = value;
                OnPropertyChanged(nameof(FirmwareStartAck));
            }
        }

        private UpgradeAckEnum upgradeResultAck;
        public UpgradeAckEnum UpgradeResultAck
        {
            get { return upgradeResultAck; }
            set
            {
                upgradeResultAck = value;
                OnPropertyChanged(nameof(UpgradeResultAck));
            }
        }

        /// <summary>
        /// Number, flag and length of the current block; nothing here checks them against
        /// FirmwareLen or FirmwareData.
        /// </summary>
        private int firmwareDataBlockNumber;
        public int FirmwareDataBlockNumber
        {
            get { return firmwareDataBlockNumber; }
            set
            {
                firmwareDataBlockNumber = value;
                OnPropertyChanged(nameof(FirmwareDataBlockNumber));
            }
        }

        private DataBlockFlag firmwareDataBlockFlag;
        public DataBlockFlag FirmwareDataBlockFlag
        {
            get { return firmwareDataBlockFlag; }
            set
            {
                firmwareDataBlockFlag = value;
                OnPropertyChanged(nameof(FirmwareDataBlockFlag));
            }
        }

        private int firmwareDataBlockLen;
        public int FirmwareDataBlockLen
        {
            get { return firmwareDataBlockLen; }
            set
            {
                firmwareDataBlockLen = value;
                OnPropertyChanged(nameof(FirmwareDataBlockLen));
            }
        }

        /// <summary>
        /// SendAllDataLen, SendCurrentDataLen and SendCurrentFirmwareDataLen are independent
        /// counters; none is derived from another here.
        /// </summary>
        private long sendAllDataLen;
        public long SendAllDataLen
        {
            get { return sendAllDataLen; }
            set
            {
                sendAllDataLen = value;
                OnPropertyChanged(nameof(SendAllDataLen));
            }
        }

        private int sendCurrentDataLen;
        public int SendCurrentDataLen
        {
            get { return sendCurrentDataLen; }
            set
            {
                sendCurrentDataLen = value;
                OnPropertyChanged(nameof(SendCurrentDataLen));
            }
        }

        private int sendCurrentFirmwareDataLen;
        public int SendCurrentFirmwareDataLen
        {
            get { return sendCurrentFirmwareDataLen; }
            set
            {
                sendCurrentFirmwareDataLen = value;
                OnPropertyChanged(nameof(SendCurrentFirmwareDataLen));
            }
        }

        private string upgradeMessage;
        public string UpgradeMessage
        {
            get { return upgradeMessage; }
            set { 
                upgradeMessage = value;
                OnPropertyChanged(nameof(UpgradeMessage));
            }
        }

        /// <summary>
        /// A plain counter with no limit applied when it is set.
        /// </summary>
        private int upgradeRepeateCount;
        public int UpgradeRepeateCount
        {
            get { return upgradeRepeateCount; }
            set
            {
                upgradeRepeateCount = value;
                OnPropertyChanged(nameof(UpgradeRepeateCount));
            }
        }
    }
}
