/*
 * Shows the HSV colour picker page; its code only loads the XAML and merges the shared language
 * resources into the page so text lookups follow the current language.
 */
using DaliGatewayConfiguration.Common.ColorHelper;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace DaliGatewayConfiguration.Views.Selector
{
    /// <summary>
    /// ColorPickerHsv.xaml 的交互逻辑
    /// </summary>
    public partial class ColorPickerHsv : Page
    {
        public ColorPickerHsv()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
        }
    }
}
