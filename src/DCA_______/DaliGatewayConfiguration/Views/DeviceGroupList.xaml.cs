using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using DaliGatewayConfiguration.Views.DeviceDetail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// DeviceGroupList.xaml 的交互逻辑：设备列表
    /// </summary>
    public partial class DeviceGroupList : Page
    {
        readonly ISendDeviceManage sendDeviceManage;

        public DeviceGroupList()
        {
            sendDeviceManage = new SendDeviceManage();
            this.InitializeComponent();
            //创建设备控件
            this.CreateTemplateControls();

            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
        }

        /// <summary>
        /// 创建设备控件
        /// </summary>
        private void CreateTemplateControls()
        {
            int no = 63;
            for (int i = 7; i >= 0; i--)
            {
                for (int j = 7; j >= 0; j--)
                {
                    DeviceInfoModel model = new DeviceInfoModel() { No = no, Column = j, Row = i, Channel = GlobalDataViewModel.Instance.ChannelValue, ColourType = DeviceTypeEnum.Nothing, EcgType = DeviceTypeEnum.Nothing };
                    GlobalDataModel.DeviceInfoList.Add(model);
                    no--;
                }
            }
            //绑定数据
            this.ItemsControlCard.ItemsSource = GlobalDataModel.DeviceInfoList;
        }

        /// <summary>
        /// 打开设备详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Card_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DeviceInfoModel info = (sender as Border)?.DataContext as DeviceInfoModel;
            if (info == null || string.IsNullOrEmpty(info.DeviceAddress)) return;
            Page detail;
            switch (info.ColourType)
            {
                case DeviceTypeEnum.LAM:
                    detail = new DeviceBrightnessDetail(info);
                    break;
                case DeviceTypeEnum.CTEM:
                    detail = new DeviceTemperatureDetail(info);
                    break;
                case DeviceTypeEnum.RGB:
                case DeviceTypeEnum.RGBW:
                    detail = new DeviceRgbDetail(info);
                    break;
                case DeviceTypeEnum.XY:
                    detail = new DeviceXyDetail(info);
                    break;
                default:
                    return;
            }
            //设置配置前询问ECG是否开启DCA配置
            sendDeviceManage.AskEcgOpenDcaConfig(info.Channel);
            DeviceDetailFrame.Navigate(detail);
        }

        /// <summary>
        /// 广播/组播控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BroadcastMulticast_Click(object sender, RoutedEventArgs e)
        {
            new BroadcastMulticastControl().ShowDialog();
        }
    }
}
