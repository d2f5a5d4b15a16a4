/*
 * Bottom status bar: after loading its XAML it merges the shared language resources and points the
 * static current/voltage delegate at GlobalDataViewModel.CurrentVoltag. Each new instance replaces
 * that single static delegate.
 */
using System.Windows;
using System.Windows.Controls;
using DaliGatewayConfiguration.Business.SystemManage;
using DaliGatewayConfiguration.Models.ViewModel;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// BottomStatusControl.xaml 的交互逻辑
    /// </summary>
    public partial class BottomStatusControl : UserControl
    {
        public BottomStatusControl()
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
            //总线电流电压
            ReceiveSystemManage.delegateCurrentVoltag = new ReceiveSystemManage.DelegateCurrentVoltag(value => GlobalDataViewModel.Instance.CurrentVoltag = value);
        }
    }
}
