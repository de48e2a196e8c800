using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;

namespace Intuit.Dalvevik.Ttd.Views.Native.AppShell
{
    /// <summary>
    /// View model of the main window: its title and the view shown in its region.
    /// </summary>
    public class AppShellViewModel : ViewModelBase
    {
        private object regionContent;

        public override string WindowTitle
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.BrowserWindowTitleKey);
            }
        }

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
