using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Platform.Services
{
    /// <summary>
    /// Serves the web player's topics, one data file a topic (Data/Topics/&lt;topicName&gt;.json).
    /// </summary>
    public static class FuegoService
    {
        private static readonly string TAG = typeof(FuegoService).ToString();

        /// <summary>
        /// header = {"requestedTopic"}. Answers {"Status": "200", "Content": {"Details": topic}}, or
        /// Status "404" for an unknown topic.
        /// </summary>
        public static string Get(string header)
        {
            string topicName = (string)JObject.Parse(header)["requestedTopic"];
            JObject topic = ServiceData.Read("Topics." + topicName + ".json");
            if (topic == null)
            {
                Log.Error(TAG, "Unknown topic " + topicName);
                return new JObject { { "Status", "404" }, { "Message", "Unknown topic '" + topicName + "'" } }.ToString();
            }
            Log.Info(TAG, "Topic served: " + topicName);
            return new JObject { { "Status", "200" }, { "Content", new JObject { { "Details", topic } } } }.ToString();
        }
    }
}
