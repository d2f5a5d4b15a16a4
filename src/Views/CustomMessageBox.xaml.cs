/*
 * A modal yes/no dialog whose message and button captions are supplied by the caller. Each button
 * sets DialogResult (true for yes, false for no) and closes the window.
 */
using System.Windows;

namespace DaliGatewayConfiguration.Views
{
    public partial class CustomMessageBox : Window
    {
        public CustomMessageBox(string message, string yesButtonText, string noButtonText)
        {
            InitializeComponent();
            MessageTextBlock.Text = message;
            YesButton.Content = yesButtonText;
            NoButton.Content = noButtonText;
        }

        /// <summary>
        /// Shows the dialog centred on screen, blocks until it closes, and returns the value
        /// ShowDialog yields.
        /// </summary>
        public static bool? Show(string message, string yesButtonText, string noButtonText)
        {
            var messageBox = new CustomMessageBox(message, yesButtonText, noButtonText)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen // 设置窗口出现在屏幕中间
            };
            return messageBox.ShowDialog();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
