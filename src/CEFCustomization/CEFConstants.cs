namespace Intuit.Dalvevik.Ttd.Views.CEFCustomization
{
    /// <summary>
    ///  Constants for the embedded browser
    /// </summary>
    public static class CEFConstants
    {
        /// <summary>
        /// Semicolon-separated domain list for the embedded browser. Keep the separator if adding
        /// entries.
        /// </summary>
        public const string CEF_DOMAIN_ALLOW_LIST = "taxvendorcanada.example;taxvendor-ca.example;taxvendor.example;taxvendor-net.example;taxvendorcdn.example;youtube.com;launchdarkly.com";
    }
}
