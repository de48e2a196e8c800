namespace Intuit.Dalvevik.Ttd.Views.Native.TurboTax.Interview
{
    /// <summary>
    /// Arguments of the interview view's FormsModeCallback: the forms mode it reports.
    /// </summary>
    public class FormsModeCallbackEventArgs : System.EventArgs
    {
        /// <summary>
        /// Creates the arguments reporting <paramref name="isFormsMode"/>.
        /// </summary>
        /// <param name="isFormsMode">Whether the forms mode is reported.</param>
        public FormsModeCallbackEventArgs(bool isFormsMode)
        {
            IsFormsMode = isFormsMode;
        }

        /// <summary>
        /// Whether the forms mode is reported (otherwise the interview mode).
        /// </summary>
        public bool IsFormsMode { get; private set; }
    }
}
