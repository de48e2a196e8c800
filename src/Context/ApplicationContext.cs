using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Views.Context
{
    /// <summary>
    /// The application's single context: its meta configuration as key/value pairs.
    /// </summary>
    public class ApplicationContext
    {
        private static readonly ApplicationContext instance = new ApplicationContext();

        private ApplicationContext()
        {
        }

        public static ApplicationContext Instance
        {
            get { return instance; }
        }

        public Dictionary<string, string> MetaConfigurationDetails { get; } = new Dictionary<string, string>();
    }
}
