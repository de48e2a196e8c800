using System;
using Intuit.Dalvevik.Ttd.Models;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs
{
    /// <summary>
    /// Arguments of the ExitCode event: the code to exit with and whether the launching application
    /// is sent it now.
    /// </summary>
    public class ExitCodeEventArgs : EventArgs
    {
        public ExitCodeEventArgs(AppConstants.ExitCode code, bool sendMessage = true)
        {
            Code = code;
            SendMessage = sendMessage;
        }

        public AppConstants.ExitCode Code { get; private set; }

        public bool SendMessage { get; private set; }
    }
}
