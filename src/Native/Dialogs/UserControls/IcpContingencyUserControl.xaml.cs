/*
 * Loads the control's XAML, and the string overload also sets a view model built from the control
 * and that string as the data context.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel;

namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls
{
    /// <summary>
    /// Interaction logic for IcpContingencyUserControl.xaml
    /// </summary>
    public partial class IcpContingencyUserControl : UserControl
    {

        public IcpContingencyUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the view model is created with this
        /// control.
        /// </summary>
        public IcpContingencyUserControl(string widgetType) : this()
        {
            this.DataContext = new IcpContingencyViewModel(this, widgetType);
        }

    }
}
