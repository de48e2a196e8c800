namespace Intuit.Dalvevik.Ttd.Views.Native.AppShell
{
    /// <summary>
    /// View model of the main window: the view shown in its region (the title is the shared one).
    /// </summary>
    public class AppShellViewModel : ViewModelBase
    {
        private object regionContent;

        public object RegionContent
        {
            get
            {
                return regionContent;
            }
            set
            {
                regionContent = value;
                OnPropertyChanged("RegionContent");
            }
        }
    }
}
