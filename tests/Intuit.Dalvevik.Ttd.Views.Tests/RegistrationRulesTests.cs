/*
 * Checks the registration outcome rules through the page object. It covers how each validation
 * status maps to the exit codes for registering and for validating, and which province and phone
 * fields the registration server stores for each country. A launch setting emptied by a row is
 * restored in finally, so later tests get the defaults again.
 */
using System.Net;
using Intuit.Dalvevik.Ttd.Models.RegistrationModel;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Newtonsoft.Json.Linq;
using Xunit;
using static Intuit.Dalvevik.Ttd.Views.Tests.TestPage;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class RegistrationRulesTests
    {
        /// <summary>
        /// Rows give the email, a launch setting to empty, the expected validation status, and then
        /// the exit codes from onTopicComplete and from validateRegistrationData. Validating alone
        /// never exits Successful, not even when the status is Success.
        /// </summary>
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
                // Emptying ApplicationShortName or PRODTYPE turns the status into its own failure
                // and makes both exit codes TTDFailure.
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

        /// <summary>
        /// Rows give the country, the zip and the Canada/US phone entered, then what the server
        /// stored: whether PROVINCE was sent as P- plus the country, and the day phone's area and
        /// number. CA and US split the entered phone, so "(613) 555 0101" gives 613 and 5550101. GB
        /// and FR store +44 and a number not taken from the entered phone, and FR sends an empty
        /// province. An empty phone leaves both fields null.
        /// </summary>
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
            // The registration server is asked what it stored under the new registration id, so
            // the checks see the fields exactly as they were sent.
            JObject sent = JObject.Parse(new WebClient().DownloadString(TestServers.BaseUrl + "/registration/" + id));
            Assert.Equal(provinceSent ? "P-" + country : "", (string)sent["PROVINCE"]);
            Assert.Equal(area, (string)sent["DAYPHONEAREA"]);
            Assert.Equal(phone, (string)sent["DAYPHONE"]);
        }
    }
}
