/*
 * Code-behind for a WPF control that loads its XAML-defined content and gives it a registration
 * success view model to bind against.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel;

namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.UserControls
{
    /// <summary>
    /// Interaction logic for RegistrationSuccessUserControl.xaml
    /// </summary>
    public partial class RegistrationSuccessUserControl : UserControl
    {
        public RegistrationSuccessUserControl()
        {
            InitializeComponent();
            // Each instance creates its own view model, and XAML bindings without an explicit
            // source resolve against it.
            DataContext = new RegistrationSuccessViewModel();
        }
    }
}
