// Stand-in for the embedded-browser library: the WPF browser control (creates no browser, renders nothing).
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    /// <summary>
    /// The WPF browser control. It keeps its address (bindable), handlers and script objects; no
    /// browser is created, so it never becomes initialized and raises no load events. Derived
    /// controls can override <see cref="Dispose(bool)"/>.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        /// <summary>The address to show; setting it navigates.</summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address),
            typeof(string),
            typeof(ChromiumWebBrowser),
            new FrameworkPropertyMetadata(null));

        private bool disposed;

        /// <summary>Creates the control with no address.</summary>
        public ChromiumWebBrowser()
        {
            JavascriptObjectRepository = new JavascriptObjectRepository();
        }

        /// <summary>Creates the control for <paramref name="address"/>.</summary>
        public ChromiumWebBrowser(string address)
            : this()
        {
            Address = address;
        }

#pragma warning disable CS0067 // Raised only by a browser, and none is created: nothing renders.
        /// <summary>Raised when the browser behind the control has been created.</summary>
        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;

        /// <summary>Raised when a load fails.</summary>
        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>Raised when loading starts or stops.</summary>
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        /// <summary>Raised when a frame has finished loading.</summary>
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
#pragma warning restore CS0067

        /// <summary>The address to show; setting it navigates.</summary>
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>Whether the browser behind the control has been created (never, here).</summary>
        public bool IsBrowserInitialized { get; private set; }

        /// <summary>The objects bound into page scripts.</summary>
        public IJavascriptObjectRepository JavascriptObjectRepository { get; }

        /// <summary>Handles navigation and request events.</summary>
        public IRequestHandler RequestHandler { get; set; }

        /// <summary>Handles pop-ups and browser life span.</summary>
        public ILifeSpanHandler LifeSpanHandler { get; set; }

        /// <summary>Handles the context menu.</summary>
        public IContextMenuHandler MenuHandler { get; set; }

        /// <summary>Loads <paramref name="html"/> as a data URL.</summary>
        public void LoadHtml(string html)
        {
            if (html == null)
            {
                throw new ArgumentNullException(nameof(html));
            }

            SetCurrentValue(AddressProperty, "data:text/html;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(html)));
        }

        /// <summary>Runs a script in the main frame; with no page loaded, nothing runs it.</summary>
        public void ExecuteScriptAsync(string script)
        {
            if (script == null)
            {
                throw new ArgumentNullException(nameof(script));
            }
        }

        /// <summary>Opens the developer tools; there is no page to inspect, so nothing opens.</summary>
        public void ShowDevTools()
        {
        }

        /// <summary>Releases the control; calling it again does nothing.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases the control. Override to release what a derived control holds, and call the base.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            if (disposing)
            {
                RequestHandler = null;
                LifeSpanHandler = null;
                MenuHandler = null;
            }
        }
    }
}
