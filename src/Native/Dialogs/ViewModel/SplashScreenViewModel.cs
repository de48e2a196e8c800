namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel
{
    /// <summary>
    /// View model of the splash screen: the image it shows.
    /// </summary>
    public class SplashScreenViewModel : ViewModelBase
    {
        public string SplashScreenImagePath
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.SplashScreenImage);
            }
        }
    }
}
