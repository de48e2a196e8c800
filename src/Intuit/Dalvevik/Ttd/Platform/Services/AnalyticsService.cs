// Stand-in for the analytics service: it sends nothing anywhere; it writes each event to the log and
// keeps the events it logged.
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Ttd.Platform.Services.Interfaces;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Ttd.Platform.Services
{
    /// <summary>
    /// Logs each tracked event as its name followed by its properties as JSON.
    /// </summary>
    public class AnalyticsService : IAnalytics
    {
        private static readonly string TAG = typeof(AnalyticsService).ToString();
        private readonly List<string> events = new List<string>();

        /// <summary>
        /// The events logged so far, oldest first, as they went to the log.
        /// </summary>
        public IList<string> Events
        {
            get { lock (events) { return events.ToList(); } }
        }

        public void StartEventTracking()
        {
            Log.Info(TAG, "Event tracking started");
        }

        public void TrackEvent(string eventName, IDictionary<string, string> properties)
        {
            string line = eventName + " " + JsonConvert.SerializeObject(properties);
            Log.Info(TAG, "Event " + line);
            lock (events)
            {
                events.Add(line);
            }
        }
    }
}
