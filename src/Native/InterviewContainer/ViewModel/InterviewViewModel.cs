using System.Windows.Controls;

namespace Intuit.Dalvevik.Ttd.Views.Native.InterviewContainer.ViewModel
{
    /// <summary>
    /// View model of the interview container: the screen it shows.
    /// </summary>
    public class InterviewViewModel : ViewModelBase
    {
        private UserControl playerContent;

        public UserControl PlayerContent
        {
            get
            {
                return playerContent;
            }
            set
            {
                playerContent = value;
                OnPropertyChanged("PlayerContent");
            }
        }
    }
}
