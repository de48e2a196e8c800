using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Platform.Services.Interfaces
{
    /// <summary>
    /// The analytics service: named events with their properties.
    /// </summary>
    public interface IAnalytics
    {
        /// <summary>
        /// Starts tracking for this run of the application.
        /// </summary>
        void StartEventTracking();

        void TrackEvent(string eventName, IDictionary<string, string> properties);
    }
}
