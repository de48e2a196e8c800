using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Lib.CEFSharp
{
    /// <summary>
    /// Listens on the configured address and port while monitoring is on. Each automation client that
    /// connects gets one status line with the process id and the current step, then the connection
    /// closes.
    /// </summary>
    public class AppAutomationHelper : IAppAutomationHelper
    {
        private static readonly string TAG = typeof(AppAutomationHelper).ToString();
        private readonly IPAddress ipAddress;
        private readonly int port;
        private readonly object monitorLock = new object();
        private TcpListener listener;
        private int monitoredSteps;

        public AppAutomationHelper(string ip, int port)
        {
            this.ipAddress = IPAddress.Parse(ip);
            this.port = port;
        }

        /// <summary>
        /// Starts listening, or keeps listening when already on; each start counts as a new step.
        /// </summary>
        public void StartMonitoring()
        {
            lock (monitorLock)
            {
                monitoredSteps++;
                if (listener != null)
                {
                    return;
                }
                listener = new TcpListener(ipAddress, port);
                listener.Start();
                listener.BeginAcceptTcpClient(OnClientAccepted, listener);
                Log.Info(TAG, "Automation monitoring started on " + ipAddress + ":" + port);
            }
        }

        public void StopMonitoring()
        {
            lock (monitorLock)
            {
                if (listener != null)
                {
                    listener.Stop();
                    listener = null;
                    Log.Info(TAG, "Automation monitoring stopped");
                }
            }
        }

        private void OnClientAccepted(IAsyncResult result)
        {
            var owner = (TcpListener)result.AsyncState;
            try
            {
                using (TcpClient client = owner.EndAcceptTcpClient(result))
                {
                    byte[] status = Encoding.UTF8.GetBytes("{\"ProcessId\":" + Process.GetCurrentProcess().Id + ",\"Step\":" + monitoredSteps + "}\n");
                    client.GetStream().Write(status, 0, status.Length);
                }
                owner.BeginAcceptTcpClient(OnClientAccepted, owner);
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException || ex is InvalidOperationException)
            {
                Log.Info(TAG, "Automation monitoring listener closed");
            }
        }
    }
}
