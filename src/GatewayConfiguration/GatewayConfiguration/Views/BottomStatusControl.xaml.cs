using System.Windows;
using System.Windows.Controls;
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
        }
    }
}
