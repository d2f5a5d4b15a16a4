using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    /// <summary>
    /// One shared instance carries app-wide UI state. Each setter notifies only when the value
    /// actually changes.
    /// </summary>
    public class GlobalDataViewModel : ViewModelBase
    {
        // 静态成员
        public static GlobalDataViewModel Instance { get; private set; } = new GlobalDataViewModel();


        // 私有构造函数
        private GlobalDataViewModel() { }

        /// <summary>
        /// The default Visibility value is Visible, so the loading view starts shown until it is
        /// set otherwise.
        /// </summary>
        private Visibility loadingView;

        /// <summary>
        /// Gets or sets the loading view visibility.
        /// </summary>
        /// <value>
        /// The loading view visibility.
        /// </value>
        public Visibility LoadingView
        {
            get => loadingView;
            set
            {
                if (loadingView != value)
                {
                    loadingView = value;
                    OnPropertyChanged(nameof(LoadingView));
                }
            }
        }

        private int sendQueueCount;

        /// <summary>
        /// Gets or sets the send queue count.
        /// </summary>
        /// <value>
        /// The send queue count.
        /// </value>
        public int SendQueueCount
        {
            get { return sendQueueCount; }
            set
            {
                if (sendQueueCount != value)
                {
                    sendQueueCount = value;
                    OnPropertyChanged(nameof(SendQueueCount));
                }
            }
        }

        /// <summary>
        /// ResourceDictionary is compared by reference. Only assigning a different instance
        /// notifies, and editing the current dictionary does not.
        /// </summary>
        private ResourceDictionary languageResources;

        /// <summary>
        /// Gets or sets the language resources.
        /// </summary>
        /// <value>
        /// The language resources.
        /// </value>
        public ResourceDictionary LanguageResources
        {
            get => languageResources;
            set
            {
                if (languageResources != value)
                {
                    languageResources = value;
                    OnPropertyChanged(nameof(LanguageResources));
                }
            }
        }

        private string currentVoltag;

        /// <summary>
        /// Gets or sets the current voltag.
        /// </summary>
        /// <value>
        /// The current voltag.
        /// </value>
        public string CurrentVoltag
        {
            get => currentVoltag;
            set
            {
                if (currentVoltag != value)
                {
                    currentVoltag = value;
                    OnPropertyChanged(nameof(CurrentVoltag));
                }
            }
        }

        /// <summary>
        /// Starts as the text "0", not null or empty.
        /// </summary>
        private string channelValue = "0";

        /// <summary>
        /// Gets or sets the channel value.
        /// </summary>
        /// <value>
        /// The channel value.
        /// </value>
        public string ChannelValue
        {
            get => channelValue;
            set
            {
                if (channelValue != value)
                {
                    channelValue = value;
                    OnPropertyChanged(nameof(ChannelValue));
                }
            }
        }

        /// <summary>
        /// Starts at the enum's zero value until a status is assigned.
        /// </summary>
        private ReceiveAckEnum etsStatus;

        /// <summary>
        /// Gets or sets the ets status.
        /// </summary>
        /// <value>
        /// The ets status.
        /// </value>
        public ReceiveAckEnum EtsStatus
        {
            get => etsStatus;
            set
            {
                if (etsStatus != value)
                {
                    etsStatus = value;
                    OnPropertyChanged(nameof(EtsStatus));
                }
            }
        }

        /// <summary>
        /// With the value starting at 0 below, the bar starts empty on a 0 to 100 scale.
        /// </summary>
        private int progressBarMaximum = 100;

        /// <summary>
        /// Gets or sets the progress bar maximum.
        /// </summary>
        /// <value>
        /// The progress bar maximum.
        /// </value>
        public int ProgressBarMaximum
        {
            get => progressBarMaximum;
            set
            {
                if (progressBarMaximum != value)
                {
                    progressBarMaximum = value;
                    OnPropertyChanged(nameof(ProgressBarMaximum));
                }
            }
        }

        private int progressBarValue = 0;

        /// <summary>
        /// Gets or sets the progress bar value.
        /// </summary>
        /// <value>
        /// The progress bar value.
        /// </value>
        public int ProgressBarValue
        {
            get => progressBarValue;
            set
            {
                if (progressBarValue != value)
                {
                    progressBarValue = value;
                    OnPropertyChanged(nameof(ProgressBarValue));
                }
            }
        }

        /// <summary>
        /// Starts empty rather than null, so bindings get a string from the start.
        /// </summary>
        private string messageBoxText = "";
        /// <summary>
        /// 状态提示文本
        /// </summary>
        public string MessageBoxText
        {
            get => messageBoxText;
            set
            {
                if (messageBoxText != value)
                {
                    messageBoxText = value;
                    OnPropertyChanged(nameof(MessageBoxText));
                }
            }
        }

        /// <summary>
        /// Evaluated once, when the shared instance is created. The text stays in the language
        /// LangHelper returned then, until it is assigned again.
        /// </summary>
        private string connectStatus = LangHelper.Lang("lang2024071501");
        /// <summary>
        /// bus连接状态显示
        /// </summary>
        public string ConnectStatus
        {
            get => connectStatus;
            set
            {
                if (connectStatus != value)
                {
                    connectStatus = value;
                    OnPropertyChanged(nameof(ConnectStatus));
                }
            }
        }
    }
}
