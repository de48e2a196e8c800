using System.IO;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Platform.Services
{
    /// <summary>
    /// Reads the services' data files, embedded from the Data folder beside this file.
    /// </summary>
    internal static class ServiceData
    {
        private static readonly string ResourcePrefix = typeof(ServiceData).Assembly.GetName().Name + "." + typeof(ServiceData).Namespace + ".Data.";

        /// <summary>
        /// The JSON object of the data file, e.g. "flow.json" or "Topics.Registration.json"; null
        /// when there is no such file.
        /// </summary>
        internal static JObject Read(string fileName)
        {
            using (Stream stream = typeof(ServiceData).Assembly.GetManifestResourceStream(ResourcePrefix + fileName))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return JObject.Parse(reader.ReadToEnd());
                }
            }
        }
    }
}
