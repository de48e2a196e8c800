/*
 * Checks that the automation helper listens on its TCP port only between StartMonitoring and
 * StopMonitoring, and that a client that connects is sent a line holding the current step.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Intuit.Dalvevik.Ttd.Lib.CEFSharp;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class AppAutomationHelperTests
    {
        [Fact]
        public void AutomationClientsHearTheStepOnlyWhileMonitoring()
        {
            // Port 0 makes the OS pick a free port, which is released at once so the helper can
            // bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            IAppAutomationHelper helper = new AppAutomationHelper("127.0.0.1", port);

            helper.StartMonitoring();
            // A second start must do no harm: the client below must still connect.
            helper.StartMonitoring();
            using (var client = new TcpClient("127.0.0.1", port))
            {
                Assert.Contains("\"Step\":2", new StreamReader(client.GetStream()).ReadLine());
            }
            helper.StopMonitoring();

            // Once monitoring stops nothing listens, so the connection is refused.
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", port));
        }
    }
}
