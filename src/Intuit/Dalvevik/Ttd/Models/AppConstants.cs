namespace Intuit.Dalvevik.Ttd.Models
{
    /// <summary>
    /// Constants shared with the launching application.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// The process exit code, also sent to the launching application as the message's wParam.
        /// </summary>
        public enum ExitCode
        {
            Successful,
            GeneralProductFailure,
            TTDFailure,
            ShutdownApplication
        }
    }
}
