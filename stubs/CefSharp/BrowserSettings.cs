// Stand-in for the embedded-browser library: small plain types the browser controls hand around.
using System;

namespace CefSharp
{
    /// <summary>Per-browser settings (none are read: nothing renders).</summary>
    public class BrowserSettings : IBrowserSettings
    {
    }

    /// <summary>A cookie.</summary>
    public class Cookie
    {
        /// <summary>The name.</summary>
        public string Name { get; set; }

        /// <summary>The value.</summary>
        public string Value { get; set; }

        /// <summary>The domain.</summary>
        public string Domain { get; set; }

        /// <summary>The path.</summary>
        public string Path { get; set; }

        /// <summary>When it expires, or null for a session cookie.</summary>
        public DateTime? Expires { get; set; }
    }

    /// <summary>Joins a browser control to the engine. No browser process is started here.</summary>
    public class ManagedCefBrowserAdapter
    {
        /// <summary>Creates the adapter of <paramref name="webBrowser"/>.</summary>
        /// <exception cref="ArgumentNullException"><paramref name="webBrowser"/> is null.</exception>
        public ManagedCefBrowserAdapter(IWebBrowser webBrowser, bool offScreenRendering)
        {
            WebBrowser = webBrowser ?? throw new ArgumentNullException(nameof(webBrowser));
            OffScreenRendering = offScreenRendering;
        }

        /// <summary>The browser control.</summary>
        public IWebBrowser WebBrowser { get; }

        /// <summary>Whether the browser renders off screen.</summary>
        public bool OffScreenRendering { get; }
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
