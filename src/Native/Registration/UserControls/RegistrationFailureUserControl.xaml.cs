/*
 * Code-behind for a WPF control that loads its XAML-defined content and gives it a registration
 * failure view model to bind against.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel;

namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.UserControls
{
    /// <summary>
    /// Interaction logic for RegistrationFailureUserControl.xaml
    /// </summary>
    public partial class RegistrationFailureUserControl : UserControl
    {
        public RegistrationFailureUserControl()
        {
            InitializeComponent();
            // Each instance creates its own view model, and XAML bindings without an explicit
            // source resolve against it.
            DataContext = new RegistrationFailureViewModel();
        }
    }
}
