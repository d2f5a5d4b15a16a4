/*
 * Loads the control's XAML layout and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// MyLoadingControl.xaml 的交互逻辑：发送中的遮罩
    /// </summary>
    public partial class MyLoadingControl : UserControl
    {
        public MyLoadingControl()
        {
            InitializeComponent();
        }
    }
}
