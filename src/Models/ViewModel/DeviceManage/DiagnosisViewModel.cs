/*
 * Bindable row for one channel device's diagnosis: refresh time, channel and names, the result
 * text with its colour, working time, and two fault flags. Each setter stores the value and then
 * raises PropertyChanged with the property name without comparing to the old value, so assigning
 * the same value still refreshes the view. The fault flags are strings, not bools, so whatever
 * text the caller assigns is shown as is.
 */
using DaliGatewayConfiguration.Models.ViewModel;

namespace DaliGatewayConfiguration.Models.ViewModel.DeviceManage
{
    public class DiagnosisViewModel : ViewModelBase
    {
        /// <summary>
        /// Every string backing field starts null until first assigned.
        /// </summary>
        private string refreshTime;
        /// <summary>
        /// 刷新时间
        /// </summary>
        public string RefreshTime
        {
            get { return refreshTime; }
            set
            {
                refreshTime = value;
                OnPropertyChanged(nameof(RefreshTime));
            }
        }

        private string channel;
        /// <summary>
        /// 通道号
        /// </summary>
        public string Channel
        {
            get { return channel; }
            set
            {
                channel = value;
                OnPropertyChanged(nameof(Channel));
            }
        }

        private string channelName;
        /// <summary>
        /// 通道名
        /// </summary>
        public string ChannelName
        {
            get { return channelName; }
            set
            {
                channelName = value;
                OnPropertyChanged(nameof(ChannelName));
            }
        }

        private string deviceName;
        /// <summary>
        /// 设备名
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;
                OnPropertyChanged(nameof(DeviceName));
            }
        }

        private string description;
        /// <summary>
        /// 通道描述
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private string result;
        /// <summary>
        /// 诊断结果
        /// 正常；装置异常；灯管异常
        /// </summary>
        public string Result
        {
            get { return result; }
            set
            {
                result = value;
                OnPropertyChanged(nameof(Result));
            }
        }

        /// <summary>
        /// ResultColour is set separately from Result, and nothing here keeps the two in step.
        /// </summary>
        private string resultColour;
        /// <summary>
        /// 诊断结果颜色
        /// </summary>
        public string ResultColour
        {
            get { return resultColour; }
            set
            {
                resultColour = value;
                OnPropertyChanged(nameof(ResultColour));
            }
        }

        /// <summary>
        /// Stored as a bare int with no unit attached.
        /// </summary>
        private int workTime;
        /// <summary>
        /// 工作时间
        /// 格式xxxxxh
        /// </summary>
        public int WorkTime
        {
            get { return workTime; }
            set
            {
                workTime = value;
                OnPropertyChanged(nameof(WorkTime));
            }
        }

        /// <summary>
        /// Stored as text, so any string, including null, is accepted and passed on unchanged.
        /// </summary>
        private string lampFault;
        /// <summary>
        /// 灯管故障
        /// false - 正常 ， true - 故障
        /// </summary>
        public string LampFault
        {
            get { return lampFault; }
            set
            {
                lampFault = value;
                OnPropertyChanged(nameof(LampFault));
            }
        }

        /// <summary>
        /// Same string form as LampFault.
        /// </summary>
        private string amperiteFault;
        /// <summary>
        /// 驱动器故障
        /// false - 正常 ， true - 故障
        /// </summary>
        public string AmperiteFault
        {
            get { return amperiteFault; }
            set
            {
                amperiteFault = value;
                OnPropertyChanged(nameof(AmperiteFault));
            }
        }
    }
}
