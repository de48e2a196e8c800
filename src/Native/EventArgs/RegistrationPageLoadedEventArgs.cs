namespace Intuit.Dalvevik.Ttd.Views.Native.EventArgs
{
    /// <summary>
    /// Tells the host of the registration dialog that the dialog is shown.
    /// </summary>
    public class RegistrationPageLoadedEventArgs : System.EventArgs
    {
    }
}
