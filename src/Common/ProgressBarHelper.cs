/*
 * Drives the shared progress bar through a fixed duration, and opens the upgrade dialog modally on
 * the UI thread.
 */
using DaliGatewayConfiguration.Models.ViewModel;
using System.Threading.Tasks;
using System.Windows;
using DaliGatewayConfiguration.Views;

namespace DaliGatewayConfiguration.Common
{
    public class ProgressBarHelper
    {
        public static void ProgressBarView(int time)
        {
            Task.Run(() =>
            {
                var step = 50;
                int total = time * 1000;
                // Time is in seconds and moves in 50 ms steps: time 3 gives 3000 ms and a maximum
                // of 60, and the value runs from 0 to 60 over about 3 seconds. The caller returns
                // at once.
                GlobalDataViewModel.Instance.ProgressBarMaximum = total / step;
                for (int i = 0; i <= total / step; i++)
                {
                    GlobalDataViewModel.Instance.ProgressBarValue = i;
                    System.Threading.Thread.Sleep(step);

                }
            });

        }

        public static void UpgradeProgressBox()
        {
            // Invoke blocks the caller until the 350 by 250 dialog is closed.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var window = Application.Current.MainWindow;
                var showWindow = new MyUpgradeShowBox();
                showWindow.Width = 350;
                showWindow.Height = 250;
                showWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (window != null)
                {
                    showWindow.Owner = window;
                }

                showWindow.ShowDialog();
            });
        }
    }
}
