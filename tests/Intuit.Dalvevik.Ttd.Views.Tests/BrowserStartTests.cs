/*
 * Checks the embedded browser start-up and its custom resource scheme. The first test starts the
 * engine through the start-up singleton and shuts it down in finally, so the engine is not left
 * running. The second test drives the scheme handler directly with a request and a callback, then
 * reads the stream the handler fills.
 */
using System.IO;
using CefSharp;
using Intuit.Dalvevik.Ttd.Views.CEFCustomization;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class BrowserStartTests
    {
        [Fact]
        public void InitSettingsStartsTheEngineOnceWithTheResourceScheme()
        {
            try
            {
                CEFStartUp.GetInstance().InitSettings();
                ISchemeHandlerFactory factory = Cef.GetSchemeHandlerFactory("resource");

                Assert.True(Cef.IsInitialized);
                Assert.IsType<EmbeddedResourceSchemeHandlerFactory>(factory);
                Assert.IsType<EmbeddedResourceSchemeHandler>(factory.Create(null, null, "resource", new Request()));

                // A second InitSettings must not register a new factory, so the same instance is
                // still returned.
                CEFStartUp.GetInstance().InitSettings();
                Assert.Same(factory, Cef.GetSchemeHandlerFactory("resource"));
            }
            finally
            {
                Cef.Shutdown();
            }
        }

        [Fact]
        public void TheResourceSchemeServesThePlayerAndStepPages()
        {
            var player = new EmbeddedResourceSchemeHandler();
            player.ProcessRequestAsync(new Request { Url = "resource://assets/player/player.html" }, new Callback());
            Assert.Contains("function setData(", new StreamReader(player.Stream).ReadToEnd());

            var handler = new EmbeddedResourceSchemeHandler();
            var callback = new Callback();

            // ContinueAsync comes back with the callback already continued, which means the
            // content is ready when the call returns and Stream can be read at once.
            Assert.Equal(CefReturnValue.ContinueAsync, handler.ProcessRequestAsync(new Request { Url = "resource://assets/turbotax/step.html" }, callback));
            Assert.True(callback.IsContinued);
            Assert.Equal("text/html", handler.MimeType);
            Assert.Contains("function setStepMarkup(", new StreamReader(handler.Stream).ReadToEnd());

            var missing = new EmbeddedResourceSchemeHandler();
            missing.ProcessRequestAsync(new Request { Url = "resource://assets/turbotax/missing.html" }, new Callback());
            // An unknown path leaves Stream null instead of throwing.
            Assert.Null(missing.Stream);
        }
    }
}
