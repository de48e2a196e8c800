/*
 * Checks that the interview step bridge turns the page's JSON array reply into string arguments
 * and raises ResponseReceived with the player it was built with. The nested player does nothing,
 * because only its identity is compared.
 */
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Intuit.Dalvevik.Ttd.Views.Native.TurboTax.Interview;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class InterviewStepTests
    {
        private sealed class Player : IWebPlayer
        {
            public void ExecuteJavascriptAsync(string methodName, params string[] parameters)
            {
            }

            public void ShowDevTools()
            {
            }
        }

        [Fact]
        public void TheBridgeHandsAStepResponseToTheHost()
        {
            var player = new Player();
            var bridge = new TTInterviewStepCustomObject(player);
            IWebPlayer sender = null;
            string[] arguments = null;
            bridge.ResponseReceived += (p, a) => { sender = p; arguments = a; };

            // The array mixes a number with an escaped string. The event must receive every
            // element as a string, with 2 as "2" and the escapes removed.
            bridge.sendResponse("[\"Continue\",2,\"it's \\\"done\\\"\"]");

            Assert.Same(player, sender);
            Assert.Equal(new[] { "Continue", "2", "it's \"done\"" }, arguments);
        }
    }
}
