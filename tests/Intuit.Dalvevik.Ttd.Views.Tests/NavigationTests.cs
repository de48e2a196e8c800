/*
 * Walks the registration interview flow through the navigation handler singleton and checks the
 * target screen of each action. It also checks that the navigation and topic services answer
 * unknown names with status 404. Navigate plays one step as a controller would: fetch the target,
 * read either the web topic name or the native screen type, then report success so the navigation
 * service records the screen shown.
 */
using System.Linq;
using Intuit.Dalvevik.ServiceBusWindows;
using Intuit.Dalvevik.Ttd.Archery.Handlers;
using Intuit.Dalvevik.Ttd.Models.Navigation;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Namespace prefix of the native registration screens, which the flow names by type.
        /// </summary>
        private const string Screens = "Intuit.Dalvevik.Ttd.Views.Native.Registration.UserControls.";

        /// <summary>
        /// Plays the controller's part of one navigation and returns the report the navigation
        /// service recorded, followed by the topic or the native type shown.
        /// </summary>
        private static string Navigate(FlowAction action, int steps = 1)
        {
            var handler = InterviewFlowHandler.Instance;
            // steps is passed along with the action; only the MOVE step below sets it above 1.
            handler.Fetch(action, steps);
            string shown;
            if (handler.GetFlowType() == FlowType.Fuego)
            {
                // A fuego target can arrive without its topic details, so the topic is fetched
                // before its name is read.
                if (handler.GetTopicDetails() == null)
                {
                    handler.FetchTopic();
                }
                shown = (string)handler.GetTopicDetails()["topicName"];
            }
            else
            {
                // Native screens are named by assembly and type, and every one here must come from
                // the views assembly.
                Assert.Equal("Intuit.Dalvevik.Ttd.Views", handler.GetInfo("assembly"));
                shown = handler.GetInfo("type");
            }
            // Reporting success is what records the screen, so the last recorded report belongs to
            // this step.
            handler.OnNavigationSuccess();
            JObject report = NavigationService.ShownScreens.Last();
            // The result reads action, state and screen shown, for example "Next registration
            // Registration".
            return report["action"] + " " + report["currentState"] + " " + shown;
        }

        // The handler caches each action's target for the life of the process: one walk only.
        [Fact]
        public void TheFlowGoesFromTheTopicToSuccessOrFailureAndBack()
        {
            TestLaunch.Parse();
            // Starts the flow at its first state, which must happen before any Fetch.
            InterviewFlowHandler.Instance.StartNavigationFlow();

            Assert.Equal("Next registration Registration", Navigate(FlowAction.Next));
            Assert.Equal("Next registrationSuccess " + Screens + "RegistrationSuccessUserControl", Navigate(FlowAction.Next));
            Assert.Equal("Back registration Registration", Navigate(FlowAction.Back));
            InterviewFlowHandler.Instance.FetchTopic(); // fetching the stored topic again replaces it
            Assert.Equal("Registration", (string)InterviewFlowHandler.Instance.GetTopicDetails()["topicName"]);
            // Last jumps straight from the topic to the failure screen.
            Assert.Equal("Last registrationFailure " + Screens + "RegistrationFailureUserControl", Navigate(FlowAction.Last));
            Assert.Equal("Back registration Registration", Navigate(FlowAction.Back));
            // Error also leads to the failure screen, which is already the current state here.
            Assert.Equal("Error registrationFailure " + Screens + "RegistrationFailureUserControl", Navigate(FlowAction.Error));
            // MOVE asks for the feature "back", which the flow does not have: the screen stays.
            Assert.Equal("MOVE:3 registrationFailure " + Screens + "RegistrationFailureUserControl", Navigate(FlowAction.MOVE, 3));
        }

        [Fact]
        public void UnknownFeaturesAndTopicsAreRefused()
        {
            // Names of the service-bus endpoints that the requests below are sent to.
            string nav = ServiceConstants.END_POINTS.NavigationService.ToString();
            string fuego = ServiceConstants.END_POINTS.FuegoService.ToString();

            // An unknown feature or action, like an unknown topic, returns status 404; only the
            // known topic returns 200.
            Assert.Equal("404", (string)JObject.Parse(ServiceBus.SyncGet(nav, "{\"requestedFeature\":\"Nowhere\",\"requestedAction\":\"Show\",\"action\":\"Next\"}", ""))["Status"]);
            Assert.Equal("404", (string)JObject.Parse(ServiceBus.SyncGet(nav, "{\"requestedFeature\":\"Registration\",\"requestedAction\":\"Nowhere\",\"action\":\"Next\"}", ""))["Status"]);
            Assert.Equal("404", (string)JObject.Parse(ServiceBus.SyncGet(fuego, "{\"requestedTopic\":\"Nowhere\"}", ""))["Status"]);
            Assert.Equal("200", (string)JObject.Parse(ServiceBus.SyncGet(fuego, "{\"requestedTopic\":\"Registration\"}", ""))["Status"]);
        }
    }
}
