/*
 * WPF page that loads a firmware file and pushes it to a device over KNX. Browsing reads the
 * chosen .ota file into the static view model, taking the firmware version from the file name. If
 * the model says the device has enough space, it also sends the firmware length. Upgrading first
 * checks version, space and acknowledgement fields on the same model. It then sends the firmware
 * on a background task guarded by GlobalDataModel.IsUpgrade, and afterwards either sends a finish
 * message or sets a failure message.
 */
using DaliGatewayConfiguration.Business.UpgradationManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.ViewModel;
using System.Windows.Controls;
using DaliGatewayConfiguration.Enums;
using System;
using System.Threading.Tasks;
using DaliGatewayConfiguration.KnxComm;
using System.Windows;
using DaliGatewayConfiguration.Models.Model;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// Upgrade.xaml 的交互逻辑
    /// </summary>
    public partial class Upgrade : Page
    {
        private readonly ISendUpgradeManage sendUpgradeManage;
        /// <summary>
        /// Static, so every instance of this page binds to and changes the same model; DeviceId
        /// starts as "0".
        /// </summary>
        public static UpgradeViewModel upgradeModel = new UpgradeViewModel()
        {
            DeviceId = "0"
        };

        public Upgrade()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            this.sendUpgradeManage = new SendUpgradeManage();
            // Bindings read the shared static model, so values set by an earlier page instance
            // still show.
            this.DataContext = upgradeModel;
        }


        /// <summary>
        /// 浏览文件按钮
        /// </summary>
        private void BrowseFileBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string filePath = "";
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.Title = "选择文件";
                openFileDialog.Filter = "Update File(*.ota)|*.ota";   //过滤文件类型为ota
                openFileDialog.Multiselect = false; //单选

                if(openFileDialog.ShowDialog() == true)
                {
                    filePath = openFileDialog.FileName;
                }
                // A cancelled dialog leaves filePath empty, so the model is left untouched.
                if (string.IsNullOrEmpty(filePath)) return;

                // The version comes from the fifth underscore-separated part of the name, keeping
                // its first two dot parts: "a_b_c_d_1.2.ota" gives "1.2". A name with fewer parts
                // throws and is only logged below.
                System.IO.FileInfo file = new System.IO.FileInfo(filePath);

                //文件名分割获取固件版本
                upgradeModel.FirmwareVersion = $"{file.Name.Split('_')[4].Split('.')[0]}.{file.Name.Split('_')[4].Split('.')[1]}";

                using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs))
                    {
                        long fileLength = fs.Length;
                        // The whole file is read into memory, with its length cast to int.
                        upgradeModel.FirmwareData = reader.ReadBytes((int)fileLength);
                        upgradeModel.FirmwareLen = fileLength;
                        // This total is replaced by twice the firmware length when an upgrade
                        // starts.
                        upgradeModel.SendAllDataLen = fileLength;
                    }
                }
                this.FilePath.Text = filePath;
                // The length is only sent when the space flag is YES.
                if (upgradeModel.IsAmpleSpace == UpgradeSpaceEnum.YES)
                {
                    sendUpgradeManage.UpdateFirmwareLen(upgradeModel.DeviceId, upgradeModel.FirmwareLen);
                }
            }
            catch(Exception ex)
            {
                // FirmwareVersion is set before the file is read, so a read failure can leave a
                // new version with old data.
                LogUtil.Error($"【文件打开异常】{ex}");
            }
        }


        /// <summary>
        /// 查询信息
        /// </summary>
        private void QueryVersionBtn_Click(object sender, RoutedEventArgs e)
        {
            sendUpgradeManage.QueryHostInfo("0");

        }

        /// <summary>
        /// 升级按钮
        /// </summary>
        private void UpgradeBtn_Click(object sender, RoutedEventArgs e)
        {
            upgradeModel.SendCurrentDataLen = 0;
            upgradeModel.SendCurrentFirmwareDataLen = 0;
            // The completion check after sending compares against this doubled length.
            upgradeModel.SendAllDataLen = upgradeModel.FirmwareLen * 2;
            upgradeModel.UpgradeRepeateCount = 0;

            // The checks run in order and the first failing one shows its message and stops.
            if (string.IsNullOrEmpty(upgradeModel.FirmwareVersion))
            {
                MessageBoxHelper.Info(LangHelper.Lang("lang2024070801"));
                return;
            }
            else if(upgradeModel.DeviceVersion == upgradeModel.FirmwareVersion)
            {
                MessageBoxHelper.Info(LangHelper.Lang("lang2024070802"));
                return;
            }
            else if (upgradeModel.IsAmpleSpace == UpgradeSpaceEnum.NOT)
            {
                MessageBoxHelper.Info(LangHelper.Lang("lang2024070506"));
                return;
            }
            else if (upgradeModel.FirmwareInfoAck != UpgradeAckEnum.SUCCESS)
            {
                MessageBoxHelper.Info(LangHelper.Lang("lang2024070507"));
                return;
            }
            else
            {
                Task.Run(() =>
                {
                    GlobalDataModel.StopUpgrade = false;
                    // If an upgrade is already marked running, this task returns without sending.
                    if (GlobalDataModel.IsUpgrade)
                    {
                        return;
                    }
                    GlobalDataModel.IsUpgrade = true;

                    SendMessage.KnxUpgrade(upgradeModel.DeviceId, upgradeModel.FirmwareData, upgradeModel.FirmwareLen);

                    GlobalDataModel.IsUpgrade = false;

                    // The upgrade counts as finished only when the sent length exactly matches the
                    // expected total.
                    if (upgradeModel.SendCurrentDataLen == upgradeModel.SendAllDataLen)
                    {
                        sendUpgradeManage.UpdateFinish(upgradeModel.DeviceId, upgradeModel.FirmwareLen);
                    }
                    else
                    {
                        upgradeModel.UpgradeMessage = LangHelper.Lang("lang2024070808");
                    }
                });
                // Runs on the UI thread right after the task starts, without waiting for it.
                ProgressBarHelper.UpgradeProgressBox();
            }
        }

       
    }
}
