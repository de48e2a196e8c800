/*
 * Exercises the page-facing object that the registration page calls into, through helpers that
 * start it, build page data and record which mediator events it publishes. Completing a topic
 * publishes an exit code and a navigation action. Validation pushes corrected address fields back
 * into the page as setData script calls on the player. Rendering a page and logging an error each
 * end the progress indicator, and rendering and validating each log one analytics event.
 */
using Autofac;
using Intuit.Dalvevik.Ttd.Models.RegistrationModel;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Platform.Services.Container;
using Intuit.Dalvevik.Ttd.Platform.Services.Interfaces;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Xunit;
using static Intuit.Dalvevik.Ttd.Views.Tests.TestPage;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class CefCustomObjectTests
    {
        [Fact]
        public void RegistrationKeepsWhatTheServerAssignedAndMovesNextOrLast()
        {
            CefCustomObject page = Start();
            string[] keys = { Mediator.Events.ExitCode, Mediator.Events.Navigate.NavigateAction };

            // A valid page registers successfully and moves Next. The registration info then holds
            // the values the server assigned, which are checked only by their shape.
            Assert.Equal(new[] { "ExitCode Successful", "NavigateAction Next" }, Observe(() => page.onTopicComplete("", Page("CA", "K1A 0B1")), keys));
            var info = RegistrationModel.Data.PersonalInfo.RegistrationInfo;
            Assert.StartsWith("REG-", info.RegistrationId);
            Assert.Matches("^[0-9]{4}-[0-9]{2}-[0-9]{2}$", info.RegisteredDate);
            Assert.Matches("^[0-9]{8}$", info.CustomerNumber);

            // An empty email fails the registration, which exits with GeneralProductFailure and
            // jumps to the Last screen instead of Next.
            Assert.Equal(new[] { "ExitCode GeneralProductFailure", "NavigateAction Last" }, Observe(() => page.onTopicComplete("", Page("CA", "K1A 0B1", email: "")), keys));
        }

        /// <summary>
        /// Each row gives the country, the zip as typed, the field the postal code is written to
        /// and the value expected there. Canadian codes are uppercased and spaced, so k1a0b1
        /// becomes K1A 0B1. Other codes are trimmed, so "75001 " becomes 75001.
        /// </summary>
        [Theory]
        [InlineData("CA", "k1a0b1", "CanadaZipCode", "K1A 0B1")]
        [InlineData("US", "90210-1234", "NonCanadaZipCode", "90210-1234")]
        [InlineData("FR", "75001 ", "NonCanadaZipCode", "75001")]
        public void ValidationPushesTheCorrectedFieldsIntoThePage(string country, string zip, string field, string postal)
        {
            var player = new RecordingPlayer();
            Start(player).validateRegistrationData(Page(country, zip));

            Assert.Contains("setData(registration.PersonalInfo.AddressLine1, 1 Main St)", player.Calls);
            Assert.Contains("setData(registration.PersonalInfo.City, Ottawa)", player.Calls);
            Assert.Contains("setData(registration.PersonalInfo." + field + ", " + postal + ")", player.Calls);
            Assert.Contains("setData(registration.PersonalInfo.AddressValidationStatus, VALID)", player.Calls);
            // Only the FR row expects Province to be set to a blank value; the CA and US rows must
            // not make that call.
            Assert.Equal(country == "FR", player.Calls.Contains("setData(registration.PersonalInfo.Province,  )"));
        }

        [Fact]
        public void PageRenderAndLogErrorEndTheProgress()
        {
            // Rendering gives one StartProgress and one EndProgress, and logError gives a second
            // EndProgress, in that order.
            Assert.Equal(new[] { "StartProgress Loading....", "EndProgress", "EndProgress" }, Observe(() =>
            {
                CefCustomObject page = Start();
                page.onPageRender("registration");
                page.logError("the page failed");
            }, Mediator.Events.StartProgress, Mediator.Events.EndProgress));
        }

        [Fact]
        public void MetricsReachTheAnalyticsService()
        {
            CefCustomObject page = Start();
            page.onPageRender("registration");
            page.validateRegistrationData(Page("CA", "K1A 0B1"));

            // The analytics service is resolved from the shared container and cast to its concrete
            // type so its recorded events can be read. Exactly two are expected, the screen launch
            // first and the validation second.
            var analytics = (AnalyticsService)ServicesContainer.Ioc.Resolve<IAnalytics>();
            Assert.Equal(2, analytics.Events.Count);
            Assert.Equal("Application_ScreenLaunch {\"ScreenName\":\"registration\",\"ScreenType\":\"Fuego\"}", analytics.Events[0]);
            Assert.Equal("Validation_Service {\"Status\":\"Success\",\"Message\":\"Success\"}", analytics.Events[1]);
        }
    }
}
