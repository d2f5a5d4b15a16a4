/*
 * Binds to whatever Upgrade.upgradeModel holds at construction; replacing that field later is not
 * picked up.
 */
using System.Windows;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// MyUpgradeShowBox.xaml 的交互逻辑：显示固件升级进度
    /// </summary>
    public partial class MyUpgradeShowBox : Window
    {
        public MyUpgradeShowBox()
        {
            InitializeComponent();
            this.DataContext = Upgrade.upgradeModel;
        }
    }
}
