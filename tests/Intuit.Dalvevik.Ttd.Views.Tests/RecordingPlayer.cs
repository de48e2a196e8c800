using System.Collections.Generic;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    /// <summary>
    /// Stands in for the web player showing the page: records the script calls made on it.
    /// </summary>
    internal sealed class RecordingPlayer : IWebPlayer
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
}
