namespace Intuit.Dalvevik.Ttd.Views.NativeUtils.ProgressDialog.ViewModel
{
    /// <summary>
    /// ProgressDialogViewModel class
    /// </summary>
    public class ProgressDialogViewModel : ViewModelBase
    {
        #region Private Properties
        
        /// <summary>
        /// holding StatusMessage
        /// </summary>
        private string statusMessage;

        #endregion

        #region Public Properties

        /// <summary>
        /// Status message shown in the progress dialog
        /// </summary>
        public string StatusMessage
        {
            get { return this.statusMessage; }
            set
            {
                this.statusMessage = value;
                // Raising the change lets the bound status text in the dialog refresh while it is
                // shown.
                this.OnPropertyChanged("StatusMessage");
            }
        }
        #endregion
    }
}
