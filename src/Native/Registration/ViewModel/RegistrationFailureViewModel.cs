using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;

namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel
{
    /// <summary>
    /// View model of the screen shown when the registration failed.
    /// </summary>
    public class RegistrationFailureViewModel : ViewModelBase
    {
        public string Message
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationSubmitError);
            }
        }

        public string TryAgainMessage
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationTryAgain);
            }
        }
    }
}
