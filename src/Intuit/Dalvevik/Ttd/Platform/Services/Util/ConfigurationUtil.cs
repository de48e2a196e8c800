using System.Collections.Specialized;
using System.Configuration;

namespace Intuit.Dalvevik.Ttd.Platform.Services.Util
{
    /// <summary>
    /// Reads settings from the appSettings of the application's configuration file.
    /// </summary>
    public static class ConfigurationUtil
    {
        /// <summary>
        /// Read once: under Mono, System.Web can swap the configuration system later in the run.
        /// </summary>
        private static readonly NameValueCollection settings = new NameValueCollection(ConfigurationManager.AppSettings);

        /// <summary>
        /// Returns the setting, or defaultValue when the key is absent. accessMethod names the
        /// caller's accessor and only goes to the log.
        /// </summary>
        public static string GetString(string key, string defaultValue = null, string accessMethod = "GetValue")
        {
            string value = settings[key];
            if (value == null)
            {
                Log.Info(typeof(ConfigurationUtil).ToString(), accessMethod + ": no setting " + key + ", default used");
                return defaultValue;
            }
            return value;
        }
    }
}
