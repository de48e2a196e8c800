/*
 * Checks the network helpers, the entitlement lookup and the HTTP service on the service bus
 * against the local test server and a loopback port where nothing listens. xUnit builds a new
 * instance for each test, so the constructor re-parses the launch arguments from the test servers
 * before every test. ClosedPortUrl gets a free port from the OS and releases it, which gives a URL
 * where connections are refused.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Intuit.Dalvevik.ServiceBusWindows;
using Intuit.Dalvevik.Ttd.Models.Net;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Views.ECommerce;
using Intuit.Dalvevik.Ttd.Views.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class NetworkAndEntitlementTests
    {
        public NetworkAndEntitlementTests()
        {
            TestLaunch.Parse(TestServers.ForwardLinkArguments());
        }

        private static string ClosedPortUrl()
        {
            // Port 0 makes the OS choose a free port, and stopping the listener releases it, so
            // nothing answers there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public void EntitledProductsLookupWithASignInTokenFindsNoEntitlement()
        {
            // The result carries no product list, and its first error code is NOT_ENTITLED.
            var products = new Entitlement().GetEntitledProducts("LIC-1", null);

            Assert.Null(products.entitledProducts);
            Assert.Equal("NOT_ENTITLED", (string)products.errors[0]["code"]);
        }

        [Fact]
        public void NetworkChecksAnswerForTheStandInAndAClosedPort()
        {
            // GetIPAddress must return text that parses as an IP address.
            Assert.True(IPAddress.TryParse(NetworkUtility.GetIPAddress(), out _));
            Assert.True(NetworkUtility.IsConnected(TestServers.BaseUrl + "/fwlink/bearer-token"));
            Assert.False(NetworkUtility.IsConnected(ClosedPortUrl()));
            // The redirect helper follows the forward link and returns the URL it finally leads
            // to.
            Assert.Equal(TestServers.BaseUrl + "/oauth2/v1/tokens/bearer", NetworkUtility.GetURLFromRedirects(TestServers.BaseUrl + "/fwlink/bearer-token"));
        }

        [Fact]
        public void DataSharingTokenComesFromTheTokenService()
        {
            // The token URL is a settable static, so it stays pointed at the test server for later
            // tests in the same process.
            NetworkUtility.Entitled_Token_URL = TestServers.BaseUrl + "/fwlink/entitlement-tokens";

            Assert.True(Guid.TryParse(NetworkUtility.CreateTokenForDataSharing(), out _));
        }

        [Fact]
        public void NoReplyAndANon200StatusGiveNoForwardLink()
        {
            // With nothing listening, the HTTP service returns an empty string instead of a JSON
            // reply.
            Assert.Equal(string.Empty, ServiceBus.SyncGet(ServiceConstants.END_POINTS.HttpService.ToString(), "{}", new JObject { { "endpoint", ClosedPortUrl() }, { "timeout", "" } }.ToString()));
            Assert.Null(NetworkUtility.GetURLFromRedirects(ClosedPortUrl()));
            // An unknown forward link gets a non-200 status, and the helper then returns null.
            Assert.Null(NetworkUtility.GetURLFromRedirects(TestServers.BaseUrl + "/fwlink/unknown"));
        }

        [Fact]
        public void BearerTokenIsRefusedForCredentialsTheSignInServiceNeverIssued()
        {
            // Basic credentials are built from fixed bytes and posted as a form body that asks for
            // a client-credentials grant.
            var headers = new JObject { { "Content-Type", "application/x-www-form-urlencoded" }, { "Authorization", "Basic " + Convert.ToBase64String(new byte[] { 97, 58, 98 }) } };
            var options = new JObject { { "endpoint", TestServers.BaseUrl + "/oauth2/v1/tokens/bearer" }, { "timeout", 10 } };
            string reply = ServiceBus.SyncPost(ServiceConstants.END_POINTS.HttpService.ToString(), headers.ToString(), options.ToString(), new JObject { { "Body", "grant_type=client_credentials" } }.ToString());

            // The reply is a ServiceBusResponse in JSON. Its status must be 401 and its body must
            // carry no access_token.
            var response = JsonConvert.DeserializeObject<ServiceBusResponse>(reply);
            Assert.Equal(401, response.Status);
            Assert.Null(JObject.Parse(response.Content.Body.body)["access_token"]);
        }
    }
}
