namespace Intuit.Dalvevik.Ttd.Views.Capabilities.Activation
{
    /// <summary>
    /// Data Structure for Persist activation data
    /// </summary>
    public class PersistActivationData
    {
        /// <summary>
        /// Both properties default to null and accept any string, including empty.
        /// </summary>
        public string key
        {
            get; set;
        }

        public string value
        {
            get; set;
        }
    }
}
