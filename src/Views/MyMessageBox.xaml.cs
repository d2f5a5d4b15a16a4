/*
 * Window that loads its XAML and closes itself when OK is clicked; it keeps no state and returns
 * no result.
 */
using System.Windows;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// MyMessageBox.xaml 的交互逻辑：显示 GlobalDataViewModel.MessageBoxText
    /// </summary>
    public partial class MyMessageBox : Window
    {
        public MyMessageBox()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
