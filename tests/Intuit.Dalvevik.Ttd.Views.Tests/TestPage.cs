/*
 * Helpers for tests of the page bridge. Start parses the launch arguments, makes sure the loopback
 * servers are running and initializes the services container, then builds the bridge around a
 * recording player. Page produces the registration page's JSON for a given country. Observe turns
 * mediator publishes on chosen keys into short strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Ttd.Interop;
using Intuit.Dalvevik.Ttd.Platform.Services.Container;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    /// <summary>
    /// The registration page's side of the page bridge: launch, services and servers stand-in
    /// started, the page's data, and the mediator keys observed.
    /// </summary>
    internal static class TestPage
    {
        internal static CefCustomObject Start(RecordingPlayer player = null)
        {
            TestLaunch.Parse();
            // Reading BaseUrl starts the servers. The value itself is a concatenation and is never
            // null.
            Assert.NotNull(TestServers.BaseUrl);
            // The services container is set up before the bridge object is constructed.
            ServicesContainer.Initialize(new ServiceContext());
            // Pass a player to inspect what it recorded; otherwise a fresh one is used and not
            // returned.
            return new CefCustomObject(player ?? new RecordingPlayer());
        }

        internal static string Page(string country, string zip, string email = "ada@example.com",
            string canUsPhone = "(613) 555 0101", string otherPhone = "+44 20 7946 0000")
        {
            // The zip code goes under CanadaZipCode only when country is "CA", otherwise under
            // NonCanadaZipCode. Province is "P-" plus the country, for example "P-US".
            // AddressLine1 is padded with spaces and AddressLine2 is empty.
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
        internal static List<string> Observe(Action action, params string[] keys)
        {
            var heard = new List<string>();
            // The argument types are tried in order: exit code, then navigate action, then prompt.
            // Example: a NavigateBack key with NavigateEventArgs gives "NavigateBack " followed by
            // the action. When the args match none of these types, Trim leaves just
            // "NavigateBack". ToDictionary throws if a key is passed twice.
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
                // Unsubscribing in finally keeps the handlers off the shared static mediator even
                // when the action throws.
                foreach (var pair in handlers)
                {
                    EventManager.EventMediator.Unsubscribe(pair.Key, pair.Value);
                }
            }
            // Entries appear in the order the publishes were heard during the action.
            return heard;
        }
    }
}
