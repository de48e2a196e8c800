using System;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs
{
    /// <summary>
    /// Arguments of the progress events. Without a prompt, StartProgress and UpdateProgress are
    /// ignored, so EndProgress is published without one.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs()
        {
        }

        public ProgressEventArgs(string prompt)
        {
            Prompt = prompt;
        }

        public string Prompt { get; private set; }
    }
}
