using System.Windows.Controls;
using Intuit.Dalvevik.Ttd.Views.Native.InterviewContainer.ViewModel;

namespace Intuit.Dalvevik.Ttd.Views.Native.InterviewContainer.UserControls
{
    /// <summary>
    /// Hosts the current interview screen, the web player or a native control.
    /// </summary>
    public partial class InterviewViewUserControl : UserControl
    {
        public InterviewViewUserControl()
        {
            InitializeComponent();
            DataContext = new InterviewViewModel();
        }
    }
}
