using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Interop
{
    /// <summary>
    /// What the application hands the services container when it initializes it.
    /// </summary>
    public class ServiceContext : IDisposable
    {
        public string BaseDirectory { get; set; }

        /// <summary>
        /// The application context's meta configuration.
        /// </summary>
        public Dictionary<string, string> MetaConfigurationProperty { get; set; }

        /// <summary>
        /// The context owns nothing; disposing only drops what it was handed.
        /// </summary>
        public void Dispose()
        {
            BaseDirectory = null;
            MetaConfigurationProperty = null;
        }
    }
}
