using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Autofac;
using Intuit.Dalvevik.Ttd.Interop;
using Intuit.Dalvevik.Ttd.Models.RegistrationModel;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Platform.Services.Container;
using Intuit.Dalvevik.Ttd.Platform.Services.Interfaces;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class CefCustomObjectTests
    {
        /// <summary>
        /// Stands in for the page: records the script calls made on it.
        /// </summary>
        private sealed class RecordingPlayer : IWebPlayer
        {
            internal readonly List<string> Calls = new List<string>();

            public void ExecuteJavascriptAsync(string methodName, params string[] parameters)
            {
                Calls.Add(methodName + "(" + string.Join(", ", parameters) + ")");
            }

            public void ShowDevTools()
            {
                Calls.Add("ShowDevTools()");
            }
        }

        private static CefCustomObject Start(RecordingPlayer player = null)
        {
            TestLaunch.Parse();
            Assert.NotNull(TestServers.BaseUrl);
            ServicesContainer.Initialize(new ServiceContext());
            return new CefCustomObject(player ?? new RecordingPlayer());
        }

        private static string Page(string country, string zip, string email = "ada@example.com",
            string canUsPhone = "(613) 555 0101", string otherPhone = "+44 20 7946 0000")
        {
            return new JObject { { "PersonalInfo", new JObject { { "RegistrationInfo", new JObject {
                { "FirstName", "Ada" }, { "LastName", "Lovelace" }, { "AddressLine1", "  1 Main St " }, { "AddressLine2", "" },
                { "City", "Ottawa" }, { "Province", "P-" + country }, { "Country", country },
                { country == "CA" ? "CanadaZipCode" : "NonCanadaZipCode", zip },
                { "CanUSPhoneNumber", canUsPhone }, { "NonCanUSPhoneNumber", otherPhone }, { "Email", email },
                { "PurchaseDetails", new JObject { { "PurchaseMonth", "2024-01" }, { "UsageYears", "2" }, { "PurchasePlace", "Store" } } } } } } } }.ToString();
        }

        /// <summary>
        /// Runs the action with the mediator keys observed: each publish heard, as the key's last
        /// name and the exit code, flow action or prompt it carried.
        /// </summary>
        private static List<string> Observe(Action action, params string[] keys)
        {
            var heard = new List<string>();
            var handlers = keys.ToDictionary(key => key, key => (EventHandler)((s, e) => heard.Add(
                (key.Substring(key.LastIndexOf('.') + 1) + " " + ((e as ExitCodeEventArgs)?.Code.ToString()
                    ?? (e as NavigateEventArgs)?.NavigateAction.ToString() ?? (e as ProgressEventArgs)?.Prompt)).Trim())));
            foreach (var pair in handlers)
            {
                EventManager.EventMediator.Subscribe(pair.Key, pair.Value);
            }
            try
            {
                action();
            }
            finally
            {
                foreach (var pair in handlers)
                {
                    EventManager.EventMediator.Unsubscribe(pair.Key, pair.Value);
                }
            }
            return heard;
        }

        [Fact]
        public void RegistrationKeepsWhatTheServerAssignedAndMovesNextOrLast()
        {
            CefCustomObject page = Start();
            string[] keys = { Mediator.Events.ExitCode, Mediator.Events.Navigate.NavigateAction };

            Assert.Equal(new[] { "ExitCode Successful", "NavigateAction Next" }, Observe(() => page.onTopicComplete("", Page("CA", "K1A 0B1")), keys));
            var info = RegistrationModel.Data.PersonalInfo.RegistrationInfo;
            Assert.StartsWith("REG-", info.RegistrationId);
            Assert.Matches("^[0-9]{4}-[0-9]{2}-[0-9]{2}$", info.RegisteredDate);
            Assert.Matches("^[0-9]{8}$", info.CustomerNumber);

            Assert.Equal(new[] { "ExitCode GeneralProductFailure", "NavigateAction Last" }, Observe(() => page.onTopicComplete("", Page("CA", "K1A 0B1", email: "")), keys));
        }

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
            Assert.Equal(country == "FR", player.Calls.Contains("setData(registration.PersonalInfo.Province,  )"));
        }

        [Fact]
        public void PageRenderAndLogErrorEndTheProgress()
        {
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

            var analytics = (AnalyticsService)ServicesContainer.Ioc.Resolve<IAnalytics>();
            Assert.Equal(2, analytics.Events.Count);
            Assert.Equal("Application_ScreenLaunch {\"ScreenName\":\"registration\",\"ScreenType\":\"Fuego\"}", analytics.Events[0]);
            Assert.Equal("Validation_Service {\"Status\":\"Success\",\"Message\":\"Success\"}", analytics.Events[1]);
        }

        [Theory]
        [InlineData("ada@example.com", null, "Success", "Successful", "GeneralProductFailure")]
        [InlineData("", null, "Failure_MissingInput", "GeneralProductFailure", "GeneralProductFailure")]
        [InlineData("ada@", null, "Failure_InvalidUserInput", "GeneralProductFailure", "GeneralProductFailure")]
        [InlineData("ada@example.com", "ApplicationShortName", "Failure_NoApplicationshortName", "TTDFailure", "TTDFailure")]
        [InlineData("ada@example.com", "PRODTYPE", "Failure_InstallTypeNotFound", "TTDFailure", "TTDFailure")]
        public void EachStatusGivesItsExitCode(string email, string emptiedSetting, string status, string registerExit, string validateExit)
        {
            CefCustomObject page = Start();
            if (emptiedSetting != null)
            {
                EnvironmentData.SetValue(emptiedSetting, "");
            }
            try
            {
                string data = Page("CA", "K1A 0B1", email);
                Assert.Equal(status, page.PerformRegSvcInteraction(data, "validate", "").Status.ToString());
                Assert.Equal(new[] { "ExitCode " + registerExit }, Observe(() => page.onTopicComplete("", data), Mediator.Events.ExitCode));
                Assert.Equal(new[] { "ExitCode " + validateExit }, Observe(() => page.validateRegistrationData(data), Mediator.Events.ExitCode));
            }
            finally
            {
                TestLaunch.Parse();
            }
        }

        [Theory]
        [InlineData("CA", "K1A 0B1", "(613) 555 0101", true, "613", "5550101")]
        [InlineData("US", "90210", "(555) 123-4567", true, "555", "123-4567")]
        [InlineData("GB", "SW1A 1AA", "(613) 555 0101", true, "+44", " 20 7946 0000")]
        [InlineData("FR", "75001", "(613) 555 0101", false, "+44", " 20 7946 0000")]
        [InlineData("CA", "K1A 0B1", "", true, null, null)]
        public void TheFormCarriesProvinceAndPhoneAsTheCountryWants(string country, string zip, string canUsPhone, bool provinceSent, string area, string phone)
        {
            Start().onTopicComplete("", Page(country, zip, canUsPhone: canUsPhone));

            string id = RegistrationModel.Data.PersonalInfo.RegistrationInfo.RegistrationId;
            JObject sent = JObject.Parse(new WebClient().DownloadString(TestServers.BaseUrl + "/registration/" + id));
            Assert.Equal(provinceSent ? "P-" + country : "", (string)sent["PROVINCE"]);
            Assert.Equal(area, (string)sent["DAYPHONEAREA"]);
            Assert.Equal(phone, (string)sent["DAYPHONE"]);
        }
    }
}
