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

                CEFStartUp.GetInstance().InitSettings();
                Assert.Same(factory, Cef.GetSchemeHandlerFactory("resource"));
            }
            finally
            {
                Cef.Shutdown();
            }
        }
    }
}
