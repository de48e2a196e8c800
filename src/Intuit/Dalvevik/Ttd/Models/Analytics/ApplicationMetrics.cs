/*
 * Every metric goes through Send: each nested class's SendMetrics builds a new dictionary of
 * string properties and passes its own class name as the event name, so renaming a nested class
 * renames its event. Send resolves IAnalytics on every call, and because the container registers
 * AnalyticsService as a single instance, all metrics land in one shared event list.
 */
using System.Collections.Generic;
using Autofac;
using Intuit.Dalvevik.Ttd.Platform.Services.Container;
using Intuit.Dalvevik.Ttd.Platform.Services.Interfaces;
using Intuit.Dalvevik.Ttd.Services.Models;

namespace Intuit.Dalvevik.Ttd.Models.Analytics
{
    /// <summary>
    /// The application's metrics, one nested class a metric. Each SendMetrics sends an event named
    /// after its class to the IAnalytics of the services container, which must be initialized.
    /// </summary>
    public static class ApplicationMetrics
    {
        private static void Send(string eventName, Dictionary<string, string> properties)
        {
            // The service is resolved per event rather than cached, so an event sent after Destroy
            // finds Ioc null and has no container to resolve from.
            ServicesContainer.Ioc.Resolve<IAnalytics>().TrackEvent(eventName, properties);
        }

        public static class Application_Launched
        {
            public static void SendMetrics()
            {
                // Sends no properties, so AnalyticsService logs it as "Application_Launched {}".
                Send(nameof(Application_Launched), new Dictionary<string, string>());
            }
        }

        public static class SourceApplication_Notified
        {
            public static void SendMetrics(bool sourceProcessFound, string returnValue)
            {
                // The flag becomes "True" or "False" through bool.ToString.
                Send(nameof(SourceApplication_Notified), new Dictionary<string, string>
                    { { "SourceProcessFound", sourceProcessFound.ToString() }, { "ReturnValue", returnValue } });
            }
        }

        public static class Application_Navigate
        {
            public static void SendMetrics(string flowType, string flowAction)
            {
                Send(nameof(Application_Navigate), new Dictionary<string, string>
                    { { "FlowType", flowType }, { "FlowAction", flowAction } });
            }
        }

        public static class Registration_Service
        {
            public static void SendMetrics(ResponseModel response)
            {
                // response must not be null. Status gives the enum member's name, e.g. "Success";
                // a code with no named member, such as 503 cast into the enum, gives its number as
                // "503".
                Send(nameof(Registration_Service), new Dictionary<string, string>
                    { { "Status", response.Status.ToString() }, { "Message", response.Message } });
            }
        }

        public static class Validation_Service
        {
            public static void SendMetrics(ResponseModel response)
            {
                Send(nameof(Validation_Service), new Dictionary<string, string>
                    { { "Status", response.Status.ToString() }, { "Message", response.Message } });
            }
        }

        public static class Application_ScreenLaunch
        {
            public static void SendMetrics(string screenName, string screenType)
            {
                Send(nameof(Application_ScreenLaunch), new Dictionary<string, string>
                    { { "ScreenName", screenName }, { "ScreenType", screenType } });
            }
        }
    }
}
