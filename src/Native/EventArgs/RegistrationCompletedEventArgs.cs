namespace Intuit.Dalvevik.Ttd.Views.Native.EventArgs
{
    /// <summary>
    /// Tells the host of the registration dialog how the registration ended.
    /// </summary>
    public class RegistrationCompletedEventArgs : System.EventArgs
    {
        public RegistrationCompletedEventArgs(bool isRegistered)
        {
            IsRegistered = isRegistered;
        }

        public bool IsRegistered { get; private set; }
    }
}
