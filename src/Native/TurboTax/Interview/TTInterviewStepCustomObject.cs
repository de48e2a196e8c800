using System;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Ttd.Views.Native.TurboTax.Interview
{
    /// <summary>
    /// Bridge object between the interview step page and the program hosting the step view,
    /// registered for page scripts as "ttInterviewStepCustomObject". Its lowercase public methods
    /// are page-facing entry points.
    /// </summary>
    public class TTInterviewStepCustomObject
    {
        private static readonly string TAG = typeof(TTInterviewStepCustomObject).ToString();

        private readonly IWebPlayer webPlayer;

        /// <summary>
        /// Creates the bridge of the view showing the step page.
        /// </summary>
        /// <param name="webPlayer">The view; it is the sender of <see cref="ResponseReceived"/>.</param>
        public TTInterviewStepCustomObject(IWebPlayer webPlayer)
        {
            this.webPlayer = webPlayer;
        }

        /// <summary>
        /// Raised with the view and the arguments of the step link the user clicked.
        /// </summary>
        public event Action<IWebPlayer, string[]> ResponseReceived;

        /// <summary>
        /// Called by the page's sendResponse(event, ...) with the clicked link's arguments as a JSON
        /// array; hands them on as strings.
        /// </summary>
        /// <param name="response">The arguments, e.g. ["Continue",2].</param>
        public void sendResponse(string response)
        {
            Log.Info(TAG, "Step response " + response);
            string[] arguments = JsonConvert.DeserializeObject<string[]>(response);
            ResponseReceived?.Invoke(webPlayer, arguments);
        }
    }
}
