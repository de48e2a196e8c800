using System.Collections.Concurrent;

namespace Intuit.Dalvevik.Ttd.Platform.Services.Util
{
    /// <summary>
    /// Process-wide launch data as key/value pairs. A key never set reads as null.
    /// </summary>
    public static class EnvironmentData
    {
        /// <summary>
        /// Launch argument naming the launching application; its value is that application's process name.
        /// </summary>
        public static readonly string SourceApplicationKey = "SourceApplication";

        private static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static string GetValue(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public static void SetValue(string key, string value)
        {
            values[key] = value;
        }
    }
}
