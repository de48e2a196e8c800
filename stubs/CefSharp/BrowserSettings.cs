// Stand-in for the embedded-browser library: small plain types the browser controls hand around.
namespace CefSharp
{
    /// <summary>Per-browser settings (none are read: nothing renders).</summary>
    public class BrowserSettings : IBrowserSettings
    {
    }

    /// <summary>A cookie (marker: no cookie is ever handed over here).</summary>
    public class Cookie
    {
    }

    /// <summary>Joins a browser control to the engine. No browser process is started here.</summary>
    public class ManagedCefBrowserAdapter : System.IDisposable
    {
        public ManagedCefBrowserAdapter(IWebBrowser webBrowser, bool offScreenRendering)
        {
        }

        /// <summary>Releases the adapter (it holds nothing here).</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The host side of a browser control: keeps the settings it is given.</summary>
    internal sealed class BrowserHost : IBrowserHost
    {
        /// <summary>The accessibility state last set.</summary>
        public CefState AccessibilityState { get; private set; }

        public void SetAccessibilityState(CefState accessibilityState)
        {
            AccessibilityState = accessibilityState;
        }
    }
}
