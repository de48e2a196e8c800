using System.Collections.Generic;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Views.Context
{
    /// <summary>
    /// The application's context: its language, taken from the launch's PRODLANG until set, and the
    /// meta configuration handed to the platform services.
    /// </summary>
    public class ApplicationContext : IContext
    {
        private static readonly ApplicationContext instance = new ApplicationContext();
        private string language;

        public static ApplicationContext Instance
        {
            get
            {
                return instance;
            }
        }

        private ApplicationContext()
        {
        }

        /// <summary>
        /// Falls back to "EN", the launch default, when neither a language nor PRODLANG is set.
        /// </summary>
        public string Language
        {
            get
            {
                return language ?? EnvironmentData.GetValue("PRODLANG") ?? "EN";
            }
            set
            {
                language = value;
            }
        }

        public Dictionary<string, string> MetaConfigurationDetails { get; set; } = new Dictionary<string, string>();

        public IContext getContext()
        {
            return this;
        }
    }
}
