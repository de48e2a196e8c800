/*
 * Builds the splash screen and gives its XAML bindings a new SplashScreenViewModel as data
 * context.
 */
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls
{
    /// <summary>
    /// Interaction logic for SplashScreenUserControl.xaml
    /// </summary>
    public partial class SplashScreenUserControl : UserControl
    {
        public SplashScreenUserControl()
        {
            this.InitializeComponent();

            this.DataContext = new SplashScreenViewModel();
        }
    }
}
