/*
 * Gives the registration failure screen its texts and a Try again command. The texts are looked up
 * in the locale manager at every read, so they follow the dialog's language. The command publishes
 * a navigate-back event on the shared mediator.
 */
using System.Windows.Input;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;
using EventManager = Intuit.Dalvevik.Ttd.Views.EventManagerBase.EventManager;

namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel
{
    /// <summary>
    /// View model of the screen shown when the registration failed.
    /// </summary>
    public class RegistrationFailureViewModel : ViewModelBase
    {
        private RelayCommand tryAgainCommand;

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

        /// <summary>
        /// Asks the flow to go back to the registration topic.
        /// </summary>
        public ICommand TryAgainCommand
        {
            get
            {
                // Built once on the first read, so every binding gets the same command instance.
                if (tryAgainCommand == null)
                {
                    // The view model itself is the sender, and the event carries no arguments;
                    // whichever screen the flow returns to is decided by the mediator's
                    // subscribers.
                    tryAgainCommand = new RelayCommand(() => EventManager.EventMediator.Publish(Mediator.Events.Navigate.NavigateBack, this, System.EventArgs.Empty));
                }
                return tryAgainCommand;
            }
        }
    }
}
