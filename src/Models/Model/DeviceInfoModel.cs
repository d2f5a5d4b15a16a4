/*
 * Binds one device card: its address, type, status and settings, and the image, colours and
 * tooltip the card shows. The image is derived rather than just stored. Setting DeviceStatus,
 * ColourType or EcgType looks it up through CommonMethod.GetDeviceImageByType, and ColourType
 * takes precedence over EcgType when it is not nothing. The Image setter then filters the result
 * by DeviceType and DeviceFaultStatus. ViewCardStatus reads EcgType, ColourType, the current
 * readings and DeviceFaultStatus, so call it after those are set.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DaliGatewayConfiguration.Models.Model
{
    public class DeviceInfoModel : ViewModelBase
    {
        /// <summary>
        /// Setting No also sets CardNo to No + 1 before notifying, so No 0 shows as card 1. Setting
        /// CardNo directly does not change No.
        /// </summary>
        public int No
        {
            get { return no; }
            set
            {
                no = value;
                CardNo = No + 1;
                OnPropertyChanged(nameof(No));
            }
        }
        private int no;

        public int CardNo
        {
            get { return cardNo; }
            set
            {
                cardNo = value;
                OnPropertyChanged(nameof(CardNo));
            }
        }
        private int cardNo;

        public int Column
        {
            get { return column; }
            set
            {
                column = value;
                OnPropertyChanged(nameof(Column));
            }
        }
        private int column;

        public int Row
        {
            get { return row; }
            set
            {
                row = value;
                OnPropertyChanged(nameof(Row));
            }
        }
        private int row;

        public string ToolTipInfo
        {
            get { return toolTipInfo; }
            set
            {
                toolTipInfo = value;
                OnPropertyChanged(nameof(ToolTipInfo));
            }
        }
        private string toolTipInfo;

        /// <summary>
        /// Pack URI of the image every card starts with.
        /// </summary>
        public static string defaultImage => "/DaliGatewayConfiguration;component/Images/Nothing.png";
        /// <summary>
        /// The setter does not always take the given value. If the stored image already contains
        /// "Other" and DeviceType equals DeviceTypeEnum.LAM.IntToString(), the value is ignored and
        /// the image is picked from deviceStatus. The statuses "0", "1" and "2" each map to a fixed
        /// image, and any other status keeps the current one. Otherwise the value is taken only
        /// while DeviceFaultStatus is Normal. PropertyChanged is raised in every case, even when
        /// nothing changed.
        /// </summary>
        public string Image
        {
            get { return image; }
            set {
                //设置灯管图片
                if (image.Contains("Other") && DeviceType == DeviceTypeEnum.LAM.IntToString())
                {
                    if (deviceStatus == "0")
                    {
                        image = "/DaliGatewayConfiguration;component/Images/NoOther.png";
                    }else if(deviceStatus == "1")
                    {
                        image = "/DaliGatewayConfiguration;component/Images/Other.png";
                    }else if (deviceStatus == "2")
                    {
                        image = "/DaliGatewayConfiguration;component/Images/FOther.png";
                    }
                }
                else
                {
                    // With a fault status the card keeps its current image; ViewCardStatus writes
                    // the field directly to show the fault image.
                    if (DeviceFaultStatus == DeviceStatusEnum.Normal)
                    {
                        image = value;
                    }
                }
                  
                OnPropertyChanged(nameof(Image));
            } }
        /// <summary>
        /// Starting from defaultImage keeps image non-null, which the Contains check in the setter
        /// relies on.
        /// </summary>
        private string image = defaultImage;

        /// <summary>
        /// Hex colour strings that ViewCardStatus uses for the card background and the address
        /// text.
        /// </summary>
        public static string White => "#FFFFFF";
        public static string Gray => "#BEBEBE";
        public static string Red => "#FF0000";
        public static string GrayText => "#F0F0F0";
        public static string Black => "#000000";

        public string Background
        {
            get { return background; }
            set
            {
                background = value;
                OnPropertyChanged(nameof(Background));
            }
        }
        private string background = Gray;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        private bool isEnabled = true;

        /// <summary>
        /// Computed from colourType on every read: Visible only for CTEM, Collapsed otherwise. The
        /// setter ignores its value and only raises PropertyChanged, so a bound view reads the
        /// getter again.
        /// </summary>
        public Visibility IsColourTempType
        {
            get
            {
             
                if (colourType == DeviceTypeEnum.CTEM)
                {
                    isColourTempType = Visibility.Visible;
                }
                else
                {
                    isColourTempType = Visibility.Collapsed;
                }
                return isColourTempType;
            }
            set
            {
                OnPropertyChanged(nameof(IsColourTempType));
            }
        }
        private Visibility isColourTempType = Visibility.Collapsed;
        /// <summary>
        /// Visible for the RGB, RGBW and XY colour types and Collapsed for all others; any value
        /// passed to the setter is overwritten on the next read.
        /// </summary>
        public Visibility IsColourType
        {
            get
            {

                if (colourType == DeviceTypeEnum.RGB || colourType == DeviceTypeEnum.RGBW || colourType == DeviceTypeEnum.XY)
                {
                    isColourType = Visibility.Visible;
                }
                else
                {
                    isColourType = Visibility.Collapsed;
                }
                return isColourType;
            }
            set
            {
                isColourType = value;
                OnPropertyChanged(nameof(IsColourType));
            }
        }
        private Visibility isColourType = Visibility.Collapsed;

       

        public string Channel
        {
            get { return channel; }
            set
            {
                channel = value;
                OnPropertyChanged(nameof(Channel));
            }
        }
        private string channel;

        public string DeviceAddress
        {
            get;
            set;
        }

        public string DeviceAddressColor
        {
            get { return deviceAddressColor; }
            set
            {
                deviceAddressColor = value;
                OnPropertyChanged(nameof(DeviceAddressColor));
            }
        }
        private string deviceAddressColor = GrayText;

        public string EcgAddress
        {
            get;
            set;
        }

        public string Enable
        {
            get;
            set;
        }

        public string ReadType
        {
            get;
            set;
        }

        /// <summary>
        /// Setting the status recomputes the image, using EcgType while colourType is nothing and
        /// ColourType otherwise. The result still passes through the Image setter's filtering.
        /// </summary>
        public string DeviceStatus
        {
            get { return deviceStatus; }
            set
            {
                deviceStatus = value;
                var deviceType = colourType.IsNothing() ? EcgType : ColourType;
                Image = CommonMethod.GetDeviceImageByType(deviceType,deviceStatus);
                OnPropertyChanged(nameof(DeviceStatus));
            }
        }
        private string deviceStatus;

        /// <summary>
        /// Any value other than Normal stops Image from taking new values through its setter and
        /// makes ViewCardStatus switch to the fault image.
        /// </summary>
        public DeviceStatusEnum DeviceFaultStatus
        {
            get;
            set;
        }

        public string DeviceType
        {
            get;
            set;
        }

        public bool IsEcgOpenDcaConfig
        {
            get;
            set;
        }

        /// <summary>
        /// A nothing value leaves the current image alone; any other type replaces it with the
        /// image for that type and the current deviceStatus.
        /// </summary>
        public DeviceTypeEnum ColourType
        {
            get { return colourType; }
            set
            {
                colourType = value;
                if (!ColourType.IsNothing())
                {
                    Image = CommonMethod.GetDeviceImageByType(colourType, deviceStatus);
                }
                OnPropertyChanged(nameof(ColourType));
            }
        }
        private DeviceTypeEnum colourType;

        public DeviceTypeEnum EcgType
        {
            get { return ecgType; }
            set
            {
                ecgType = value;
                // The image for the ECG type is set first and then replaced whenever ColourType is
                // set, so the colour type wins when both exist.
                Image = CommonMethod.GetDeviceImageByType(ecgType, deviceStatus);
                if (!ColourType.IsNothing())
                {
                    Image = CommonMethod.GetDeviceImageByType(ColourType, deviceStatus);
                }
                OnPropertyChanged(nameof(EcgType));
            }
        }
        private DeviceTypeEnum ecgType;

        /// <summary>
        /// Placeholder name each card starts with until an ECG name is assigned.
        /// </summary>
        private static string defaultEcgName = "ECG--";
        public string EcgName
        {
            get { return ecgName; }
            set
            {
                ecgName = value;
                OnPropertyChanged(nameof(EcgName));
            }
        }
        private string ecgName = defaultEcgName;

        public string EcgAddressColor
        {
            get { return ecgAddressColor; }
            set
            {
                ecgAddressColor = value;
                OnPropertyChanged(nameof(EcgAddressColor));
            }
        }
        private string ecgAddressColor = GrayText;

        public string PowerOnBrightness
        {
            get;
            set;
        }

        public string PowerOffBrightness
        { 
            get;
            set;
        }

        public string FadeTime {
            get;
            set;
        }

        /// <summary>
        /// Null or empty input is stored as "0", so after any assignment the getter never returns
        /// an empty string; before the first assignment it returns the initial empty string. This
        /// setter raises no PropertyChanged.
        /// </summary>
        public string MinPhysicalBrightness {
            get { return minPhysicalBrightness; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    minPhysicalBrightness = value;
                }
                else
                {
					minPhysicalBrightness = "0";
				}
            }
        }
        private string minPhysicalBrightness = "";

        public string MaxBrightness { 
            get; 
            set;
        }

        public string MinBrightness 
        { 
            get; 
            set;
        }

        public string OpenColour {
            get; 
            set;
        }

        public string OfflineColour { 
            get; 
            set;
        }

        public string OpenColourTemperature
        {
            get;
            set;
        }

        public string OfflineColourTemperature
        {
            get;
            set;
        }

        public string MaxColourTemperature
        {
            get;
            set;
        }

        public string MinColourTemperature
        {
            get;
            set;
        }

        public string MaxPhyColourTemperature
        {
            get;
            set;
        }

        public string MinPhyColourTemperature
        {
            get;
            set;
        }


        public int DimmingCurve { 
            get { return dimmingCurve; }
            set
            {
                dimmingCurve = value;
            }
        }

        /// <summary>
        /// Starts at -1; the setter stores any integer without raising PropertyChanged.
        /// </summary>
        private int dimmingCurve = -1;

        public string CurrentBrightness { 
            get;
            set;
        }

        public string CurrentColourTemperature { 
            get; 
            set;
        }

        public string CurrentColour { 
            get; 
            set;
        }

        /// <summary>
        /// Group numbers are kept as strings here, unlike the int list in DeviceDetailModel.
        /// </summary>
        public List<string> Groups { 
            get; 
            set; 
        }

        public List<DeviceSceneModel> Scenes
        { 
            get; 
            set; 
        }


        public DeviceInfoModel()
        {
            // Both lists start empty, so they are not null after construction unless replaced.
            Groups = new List<string>();
            Scenes = new List<DeviceSceneModel>();
        }

        public DeviceInfoModel Clone()
        {
            // MemberwiseClone makes a shallow copy: the Groups and Scenes lists and any
            // PropertyChanged subscribers are shared with the original, and no setter runs.
            return (DeviceInfoModel)this.MemberwiseClone();
        }

        /// <summary>
        /// Updates this card's look from how EcgType and ColourType relate. Each assignment goes
        /// through a notifying setter, so the view refreshes.
        /// </summary>
        public void ViewCardStatus()
        {
            var card = this;
            if (!card.EcgType.IsNothing() && !card.ColourType.IsNothing())
            {
                //控制装置
                if (card.EcgType == card.ColourType)
                {
                    // Both types are present and equal: the card is white with black address text,
                    // and the tooltip lists the current readings according to the colour type.
                    card.Background = White;
                    card.EcgAddressColor = Black;
                    card.DeviceAddressColor = Black;

                    if (card.ColourType == DeviceTypeEnum.LAM)
                    {
                        // For LAM only brightness is shown; for example, CurrentBrightness "50"
                        // gives the text for the key followed by ":50%".
                        card.ToolTipInfo = LangHelper.Lang("lang2023120502") + ":" + card.CurrentBrightness + "%";
                    }
                    else if (card.ColourType == DeviceTypeEnum.CTEM)
                    {
                        // CTEM adds a second line with the current colour temperature and a K
                        // suffix.
                        card.ToolTipInfo = LangHelper.Lang("lang2023120502") + ":" + card.CurrentBrightness + "%\r\n" + LangHelper.Lang("lang2023120503") + ":" + card.CurrentColourTemperature + "K";
                    }
                    else if (card.ColourType == DeviceTypeEnum.RGB || card.ColourType == DeviceTypeEnum.RGBW || card.ColourType == DeviceTypeEnum.XY)
                    {
                        // RGB, RGBW and XY show brightness plus the colour formatted by
                        // CommonMethod.ColourViewString; any other matching type leaves
                        // ToolTipInfo as it was.
                        card.ToolTipInfo = LangHelper.Lang("lang2023120502") + ":" + card.CurrentBrightness + "%\r\n" + LangHelper.Lang("lang2023120504") + ":" + CommonMethod.ColourViewString(card.CurrentColour);
                    }
                }
                else
                {
                    // Both types are present but differ: the card turns red with white text, and
                    // the tooltip names both types by their descriptions.
                    card.Background = Red;
                    card.EcgAddressColor = White;
                    card.DeviceAddressColor = White;
                    card.ToolTipInfo = string.Format(LangHelper.Lang("lang2024062701"), card.ColourType.ToDescriptionString(), card.EcgType.ToDescriptionString());
                }
            }
            else
            {
                if (card.EcgType.IsNothing() && card.ColourType.IsNothing())
                {
                    // Neither type is present: gray card, light address text and an empty tooltip.
                    card.Background = Gray;
                    card.EcgAddressColor = GrayText;
                    card.DeviceAddressColor = GrayText;
                    card.ToolTipInfo = "";
                }
                else if (card.EcgType.IsNothing() && !card.ColourType.IsNothing())
                {
                    // Only the colour type is present, so only the device address text is dark.
                    card.Background = Gray;
                    card.EcgAddressColor = GrayText;
                    card.DeviceAddressColor = Black;
                    card.ToolTipInfo  = LangHelper.Lang("lang2024062702");
                }
                else if (!card.EcgType.IsNothing() && card.ColourType.IsNothing())
                {
                    // Only the ECG type is present, so only the ECG address text is dark.
                    card.Background = Gray;
                    card.EcgAddressColor = Black;
                    card.DeviceAddressColor = GrayText;
                    card.ToolTipInfo  = LangHelper.Lang("lang2024062703");
                }
            }

            if (card.DeviceFaultStatus != DeviceStatusEnum.Normal)
            {
                // The field is written before calling the setter because the setter keeps the old
                // image whenever DeviceFaultStatus is not Normal. Status "2" selects the image for
                // the colour type. The setter can still replace it when the image contains "Other"
                // and DeviceType is LAM.
                image = CommonMethod.GetDeviceImageByType(ColourType, "2");
                Image = image;
                OnPropertyChanged(nameof(Image));
            }
        }
    }

}
