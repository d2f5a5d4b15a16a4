/*
 * Turns device status replies into one diagnosis row per channel and address pair, and into fault
 * statistics per channel. The constructor binds the grid to DiagnosisList and the page to
 * viewModel. It also registers SetDeviceDiagnosis as the handler ReceiveDeviceManage calls for
 * each reply. DiagnosisAllList holds rows of every channel; DiagnosisList gets a row only if its
 * channel was the current one when the row was first created. After each reply, the statistics of
 * that reply's channel are recomputed from DiagnosisAllList, and copied into viewModel as well
 * when that channel is the current one.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using DaliGatewayConfiguration.Models.ViewModel.DeviceManage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// Diagnosis.xaml 的交互逻辑：设备诊断列表与统计
    /// </summary>
    public partial class Diagnosis : Page
    {
        /// <summary>
        /// 当前通道的诊断列表
        /// </summary>
        public ObservableCollection<DiagnosisViewModel> DiagnosisList = new ObservableCollection<DiagnosisViewModel>();
        /// <summary>
        /// 所有通道的诊断列表
        /// </summary>
        public List<DiagnosisViewModel> DiagnosisAllList = new List<DiagnosisViewModel>();
        /// <summary>
        /// 各通道的统计
        /// </summary>
        public List<DiagnosisStatisticsViewModel> viewModels = new List<DiagnosisStatisticsViewModel>();
        /// <summary>
        /// 当前通道的统计
        /// </summary>
        public DiagnosisStatisticsViewModel viewModel = new DiagnosisStatisticsViewModel();

        public Diagnosis()
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            DiagnosisGrid.ItemsSource = DiagnosisList;
            this.DataContext = viewModel;
            // The delegate is reached through the type name, and plain assignment replaces any
            // earlier handler, so only the most recently constructed page receives replies.
            ReceiveDeviceManage.delegateDeviceDiagnosis = new ReceiveDeviceManage.DelegateDeviceDiagnosis(SetDeviceDiagnosis);
        }

        /// <summary>
        /// 设备状态应答：更新该设备的诊断行与通道统计
        /// </summary>
        /// <param name="value"></param>
        public void SetDeviceDiagnosis(string value)
        {
            // A reply without chal or adr yields empty strings. fail defaults to "0" so that a
            // reply without it still parses.
            string chal = "";
            string adr = "";
            string fail = "0";
            // The reply is split into frames, then parameters, then key and value. If a key
            // repeats, the last value wins, and unknown keys are ignored.
            foreach (string str in value.DataFrameSplit())
            {
                foreach (string str2 in str.ParameterSplit())
                {
                    string[] arrayPara = str2.KeyValueSplit();
                    switch (arrayPara[0])
                    {
                        case "chal":
                            chal = arrayPara[1];
                            break;
                        case "adr":
                            adr = arrayPara[1];
                            break;
                        case "fail":
                            fail = arrayPara[1];
                            break;
                    }
                }
            }
            // int.Parse throws on a non-numeric fail value before any row is touched. The number
            // is read as a set of DeviceStatusEnum flags, which are tested bitwise below.
            var status = (DeviceStatusEnum)int.Parse(fail);
            // Dispatcher.Invoke runs the update on the page's UI thread, where the bound
            // collections and view models live.
            this.Dispatcher.Invoke(() =>
            {
                // Rows are matched by channel and address; DeviceName holds the address.
                var row = DiagnosisAllList.FirstOrDefault(f => f.Channel == chal && f.DeviceName == adr);
                if (row == null)
                {
                    row = new DiagnosisViewModel { Channel = chal, DeviceName = adr };
                    DiagnosisAllList.Add(row);
                    // A row of another channel is kept only in DiagnosisAllList.
                    if (chal == GlobalDataViewModel.Instance.ChannelValue)
                    {
                        DiagnosisList.Add(row);
                    }
                }
                // These fields are rewritten on every reply, for new and existing rows alike.
                row.RefreshTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Channel "1" gets one language key; every other channel value gets the other.
                row.ChannelName = LangHelper.Lang(chal == "1" ? "lang2024010202" : "lang2024010201");
                row.Result = status.ToDescriptionString();
                // Black only when the status equals Normal exactly; any other value shows red.
                row.ResultColour = status == DeviceStatusEnum.Normal ? DeviceInfoModel.Black : DeviceInfoModel.Red;
                // Stored as "True" or "False" by bool.ToString, which SetStatistics compares
                // against bool.TrueString.
                row.LampFault = ((status & DeviceStatusEnum.LampFault) != 0).ToString();
                row.AmperiteFault = ((status & DeviceStatusEnum.AmperiteFault) != 0).ToString();

                // A channel's statistics entry is created by its first reply.
                var statisticsModel = viewModels.FirstOrDefault(f => f.Channel == chal);
                if (statisticsModel == null)
                {
                    statisticsModel = new DiagnosisStatisticsViewModel { Channel = chal };
                    viewModels.Add(statisticsModel);
                }
                SetStatistics(statisticsModel, chal);
                if (chal == GlobalDataViewModel.Instance.ChannelValue)
                {
                    // viewModel is a separate object from the list entry, so the current channel's
                    // figures are written to both.
                    SetStatistics(viewModel, chal);
                }
            });
        }

        /// <summary>
        /// 统计通道的总数、故障数与故障率（全部、灯管、驱动器）
        /// </summary>
        private void SetStatistics(DiagnosisStatisticsViewModel model, string chal)
        {
            // FaultCount counts a row once even with both faults. Lamp and amperite totals equal
            // the row count. Example: 4 rows, one with both faults and one with a lamp fault only,
            // give FaultCount 2 (50%), lamp 2 (50%) and amperite 1 (25%).
            var rows = DiagnosisAllList.Where(w => w.Channel == chal).ToList();
            model.Total = rows.Count;
            model.FaultCount = rows.Count(w => w.LampFault == bool.TrueString || w.AmperiteFault == bool.TrueString);
            model.TotalPercen = Percent(model.FaultCount, model.Total);
            model.LampTotal = rows.Count;
            model.LampFaultCount = rows.Count(w => w.LampFault == bool.TrueString);
            model.LampPercen = Percent(model.LampFaultCount, model.LampTotal);
            model.AmperiteTotal = rows.Count;
            model.AmperiteFaultCount = rows.Count(w => w.AmperiteFault == bool.TrueString);
            model.AmperiteFaultPercen = Percent(model.AmperiteFaultCount, model.AmperiteTotal);
        }

        /// <summary>
        /// A total of 0 gives 0 instead of dividing by zero. The division is in float, so 1 of 3
        /// gives about 33.33.
        /// </summary>
        private static float Percent(float count, float total)
        {
            return total == 0 ? 0 : count * 100 / total;
        }
    }
}
