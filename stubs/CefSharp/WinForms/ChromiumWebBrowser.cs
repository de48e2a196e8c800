// Stand-in for the embedded-browser library: the Windows Forms browser control (creates no browser, renders nothing).
using System;

namespace CefSharp.WinForms
{
    /// <summary>
    /// The Windows Forms browser control. It keeps its address, handlers and script objects; no
    /// browser is created, so it never becomes initialized and raises no load events.
    /// </summary>
    public class ChromiumWebBrowser : System.Windows.Forms.Control, IWebBrowser
    {
        private readonly BrowserHost browserHost = new BrowserHost();

        /// <summary>Creates the control for <paramref name="address"/>.</summary>
        public ChromiumWebBrowser(string address)
        {
            Address = address;
            JavascriptObjectRepository = new JavascriptObjectRepository();
        }

#pragma warning disable CS0067 // Raised only by a browser, and none is created: nothing renders.
        /// <summary>Raised when the browser behind the control has been created.</summary>
        public event EventHandler IsBrowserInitializedChanged;

        /// <summary>Raised when a load fails.</summary>
        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>Raised when loading starts or stops.</summary>
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        /// <summary>Raised when a frame has finished loading.</summary>
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
#pragma warning restore CS0067

        /// <summary>The address asked for last.</summary>
        public string Address { get; private set; }

        /// <summary>Whether the browser behind the control has been created (never, here).</summary>
        public bool IsBrowserInitialized { get; private set; }

        /// <summary>Settings of the browser; null until set.</summary>
        public IBrowserSettings BrowserSettings { get; set; }

        /// <summary>The objects bound into page scripts.</summary>
        public IJavascriptObjectRepository JavascriptObjectRepository { get; }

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

        /// <summary>Navigates to <paramref name="url"/> (only the address changes: nothing renders).</summary>
        public void Load(string url)
        {
            Address = url;
        }

        /// <summary>Loads <paramref name="html"/> as if it came from <paramref name="url"/> (only the address changes).</summary>
        public void LoadHtml(string html, string url)
        {
            if (html == null)
            {
                throw new ArgumentNullException(nameof(html));
            }

            Address = url;
        }

        /// <summary>Runs a script in the main frame; with no page loaded, nothing runs it.</summary>
        public void ExecuteScriptAsync(string script)
        {
            if (script == null)
            {
                throw new ArgumentNullException(nameof(script));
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
