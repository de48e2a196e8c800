/*
 * Loads the control's markup, then sets as its data context a new ChangeLicenceViewModel, which is
 * handed this control itself.
 */
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls
{
    /// <summary>
    /// Interaction logic for ChangeLicenceUserControl.xaml
    /// </summary>
    public partial class ChangeLicenceUserControl : UserControl
    {
        public ChangeLicenceUserControl()
        {
            this.InitializeComponent();
            this.DataContext = new ChangeLicenceViewModel(this);
        }
    }
}
