using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Platform.Services
{
    /// <summary>
    /// Serves the screens of the flow definition (Data/flow.json: feature -> action -> screen) and
    /// records each screen the application reports shown.
    /// </summary>
    public static class NavigationService
    {
        private static readonly string TAG = typeof(NavigationService).ToString();
        private static readonly JObject Flow = ServiceData.Read("flow.json");
        private static readonly List<JObject> shownScreens = new List<JObject>();

        /// <summary>
        /// The reports of shown screens, {"action", "currentState"}, oldest first.
        /// </summary>
        public static IList<JObject> ShownScreens
        {
            get { lock (shownScreens) { return shownScreens.ToList(); } }
        }

        /// <summary>
        /// header = {"requestedFeature", "requestedAction", "action"}. Answers
        /// {"Status": "200", "Content": {"Details": screen}}, or Status "404" when the flow has no
        /// such screen.
        /// </summary>
        public static string Get(string header)
        {
            JObject request = JObject.Parse(header);
            string feature = (string)request["requestedFeature"] ?? string.Empty;
            string action = (string)request["requestedAction"] ?? string.Empty;
            Log.Info(TAG, "Screen requested: " + feature + "/" + action + " on " + request["action"]);

            JToken screen = (Flow[feature] as JObject)?[action];
            if (screen == null)
            {
                Log.Error(TAG, "No screen for feature " + feature + " and action " + action);
                return new JObject { { "Status", "404" }, { "Message", "No screen for feature '" + feature + "' and action '" + action + "'" } }.ToString();
            }
            return new JObject { { "Status", "200" }, { "Content", new JObject { { "Details", screen } } } }.ToString();
        }

        /// <summary>
        /// body = {"action", "currentState"}: the screen shown and the action that led to it.
        /// </summary>
        public static string Put(string body)
        {
            JObject shown = JObject.Parse(body);
            Log.Info(TAG, "Screen shown: " + shown["currentState"] + " after " + shown["action"]);
            lock (shownScreens)
            {
                shownScreens.Add(shown);
            }
            return new JObject { { "Status", "200" } }.ToString();
        }
    }
}
