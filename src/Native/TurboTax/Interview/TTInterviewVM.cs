using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;
using System.Windows.Input;

namespace Intuit.Dalvevik.Ttd.Views.Native.TurboTax.Interview
{
    /// <summary>
    /// A Browser View Model
    /// </summary>
    public class TTInterviewVM : ViewModelBase
    {
        private bool isFormsMode;
        private TTInterviewUC ttInterviewUC;
        private string applicationSKU;

        /// <summary>
        /// The setter stores the value before raising the callback, so the event args carry the
        /// new mode.
        /// </summary>
        public bool IsFormsMode
        {
            get
            {
                return isFormsMode;
            }
            set
            {
                isFormsMode = value;
                this.showFormsMode();
            }
        }

        /// <summary>
        /// Reads the field after the property setter updates it, so the value passed out is the
        /// mode being entered.
        /// </summary>
        private void showFormsMode()
        {
            ttInterviewUC.OnFormsModeCallbackEvent(new FormsModeCallbackEventArgs(this.isFormsMode));
        }

        /// <summary>
        /// Always the inverse of IsFormsMode; no change notification is raised for it.
        /// </summary>
        public bool IsInterviewMode
        {
            get
            {
                return !isFormsMode;
            }
        }

        public override string WindowTitle
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.BrowserWindowTitleKey);
            }
        }

        public string ApplicationSKU
        {
            get
            {
                return this.applicationSKU;
            }
            set { this.applicationSKU = value; }
        }

        private RelayCommand formsModeActionCommand;

        /// <summary>
        /// Created lazily and cached, so bindings always get the same command instance.
        /// </summary>
        public ICommand FormsModeActionCommand
        {
            get
            {
                if (this.formsModeActionCommand == null)
                {
                    this.formsModeActionCommand = new RelayCommand(() => this.formsModeActionCommandClick());
                }

                return this.formsModeActionCommand;
            }
        }

        private void formsModeActionCommandClick()
        {
            // Each call flips the mode, and the callback it raises reports the mode after the
            // flip.
            this.IsFormsMode = !this.IsFormsMode;
        }

        public TTInterviewVM(TTInterviewUC uc)
        {    
            this.isFormsMode = false;
            this.ttInterviewUC = uc;
        }
    }
}
