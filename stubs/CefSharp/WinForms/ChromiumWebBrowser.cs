// Stand-in for the embedded-browser library: the Windows Forms browser control (creates no browser, renders nothing).
using System;

namespace CefSharp.WinForms
{
    /// <summary>
    /// The Windows Forms browser control. It keeps its handlers; no
    /// browser is created, so it never becomes initialized and raises no load events.
    /// </summary>
    public class ChromiumWebBrowser : System.Windows.Forms.Control, IWebBrowser
    {
        private readonly BrowserHost browserHost = new BrowserHost();

        /// <summary>Creates the control for <paramref name="address"/>.</summary>
        public ChromiumWebBrowser(string address)
        {
        }

#pragma warning disable CS0067 // Raised only by a browser, and none is created: nothing renders.
        /// <summary>Raised when the browser behind the control has been created.</summary>
        public event EventHandler IsBrowserInitializedChanged;

        /// <summary>Raised when a load fails.</summary>
        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>Raised when loading starts or stops.</summary>
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

#pragma warning restore CS0067

        /// <summary>Whether the browser behind the control has been created (never, here).</summary>
        public bool IsBrowserInitialized { get; private set; }

        /// <summary>Settings of the browser; null until set.</summary>
        public IBrowserSettings BrowserSettings { get; set; }

        /// <summary>Handles navigation and request events.</summary>
        public IRequestHandler RequestHandler { get; set; }

        /// <summary>Handles pop-ups and browser life span.</summary>
        public ILifeSpanHandler LifeSpanHandler { get; set; }

        /// <summary>Handles the context menu.</summary>
        public IContextMenuHandler MenuHandler { get; set; }

        /// <summary>The host side of the browser.</summary>
        public IBrowserHost GetBrowserHost()
        {
            return browserHost;
        }

        /// <summary>Loads <paramref name="html"/> as if it came from <paramref name="url"/>; nothing renders.</summary>
        public void LoadHtml(string html, string url)
        {
            if (html == null)
            {
                throw new ArgumentNullException(nameof(html));
            }
        }

        /// <summary>Releases the control and takes it off the engine's shutdown list.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cef.RemoveDisposable(this);
            }

            base.Dispose(disposing);
        }
    }
}
