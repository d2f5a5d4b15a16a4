/*
 * Shows a modal message box. The text is first stored on the shared GlobalDataViewModel, then a
 * MyMessageBox window is built and shown on the UI thread, owned by the main window when one
 * exists. Info, Error and Warn run the same steps, and none of them passes a level to the window.
 */
using DaliGatewayConfiguration.Models.ViewModel;
using DaliGatewayConfiguration.Views;
using System.Windows;

namespace DaliGatewayConfiguration.Common;

public static class MessageBoxHelper
{
    public static void Info(string val)
    {
        // Set before the window is created, so the text is in place when the dialog opens. Because
        // this is one shared property, the next call replaces it.
        GlobalDataViewModel.Instance.MessageBoxText = val;
        // Invoke runs the code on the UI thread and blocks the caller until ShowDialog returns,
        // which happens when the box is closed.
        Application.Current.Dispatcher.Invoke(() =>
        {
            var window = Application.Current.MainWindow;
            var showWindow = new MyMessageBox
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            // Owner is set only when a main window exists; without one, the box opens unowned at
            // screen centre.
            if (window != null)
            {
                showWindow.Owner = window;
            }
            
            showWindow.ShowDialog();
        });
    }
    public static void Error(string val)
    {
        GlobalDataViewModel.Instance.MessageBoxText = val;
        Application.Current.Dispatcher.Invoke(() =>
        {
            var window = Application.Current.MainWindow;
            var showWindow = new MyMessageBox
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            if (window != null)
            {
                showWindow.Owner = window;
            }
            
            showWindow.ShowDialog();
        });
    }
    public static void Warn(string val)
    {
        GlobalDataViewModel.Instance.MessageBoxText = val;
        Application.Current.Dispatcher.Invoke(() =>
        {
            var window = Application.Current.MainWindow;
            var showWindow = new MyMessageBox
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            if (window != null)
            {
                showWindow.Owner = window;
            }
            showWindow.ShowDialog();
        });
    }
}
