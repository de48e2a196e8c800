using System;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    /// <summary>
    /// Starts the servers stand-in once, in process, on the loopback port that the test settings
    /// give the registration server, and names its forward links the way a launch passes them.
    /// </summary>
    internal static class TestServers
    {
        private static IDisposable host;

        internal static string BaseUrl
        {
            get
            {
                var registration = new Uri(ConfigurationUtil.GetString("Endpoint.Registration.URL"));
                if (host == null)
                {
                    host = Servers.StandInServers.Start(registration.Port);
                }
                return "http://127.0.0.1:" + registration.Port;
            }
        }

        internal static string ForwardLinkArguments()
        {
            string fwlink = BaseUrl + "/fwlink/";
            return "ActivateClientURL " + fwlink + "activate-client BearerTokenURL " + fwlink + "bearer-token"
                + " EntitledProductsAPI " + fwlink + "entitled-products EntitledProductActivationsAPI " + fwlink + "entitled-product-activations";
        }
    }
}
