using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;

namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel
{
    /// <summary>
    /// View model of the screen shown when the registration went through.
    /// </summary>
    public class RegistrationSuccessViewModel : ViewModelBase
    {
        public string Message
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationSuccessful);
            }
        }
    }
}
