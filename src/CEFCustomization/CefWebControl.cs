using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using CefSharp;
using CefSharp.Wpf;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;

namespace Intuit.Dalvevik.Ttd.Views.CEFCustomization
{
    /// <summary>
    /// The WPF browser control of the dialogs and the interview views. It is its own request and
    /// life-span handler: it browses only the application's own pages and the domains of
    /// <see cref="CEFConstants.CEF_DOMAIN_ALLOW_LIST"/>, and opens no pop-ups. It is its context-menu
    /// handler once <see cref="CEFStartUp.SetCommonContextMenu"/> makes it so, and then shows no menu.
    /// ShowProgress and CloseProgress bubble from it while it loads and when it stops.
    /// </summary>
    /// <seealso cref="CefSharp.Wpf.ChromiumWebBrowser" />
    public class CefWebControl : ChromiumWebBrowser, IRequestHandler, ILifeSpanHandler, IContextMenuHandler
    {
        #region Fields

        /// <summary>
        /// Logging tag
        /// </summary>
        private static readonly string TAG = typeof(CefWebControl).ToString();

        /// <summary>
        /// The allowed domains; a host is allowed if it is one of them or a subdomain of one.
        /// </summary>
        private static readonly string[] allowList = CEFConstants.CEF_DOMAIN_ALLOW_LIST.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// Routed event raised when the browser starts loading
        /// </summary>
        public static readonly RoutedEvent ShowProgressEvent = EventManager.RegisterRoutedEvent("ShowProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CefWebControl));

        /// <summary>
        /// Routed event raised when the browser stops loading
        /// </summary>
        public static readonly RoutedEvent CloseProgressEvent = EventManager.RegisterRoutedEvent("CloseProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CefWebControl));

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the control with no address (the dialogs bind one).
        /// </summary>
        public CefWebControl()
        {
            AttachHandlers();
        }

        /// <summary>
        /// Creates the control for <paramref name="url"/>.
        /// </summary>
        /// <param name="url">The address to show.</param>
        public CefWebControl(string url)
            : base(url)
        {
            AttachHandlers();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the browser starts loading, to show the progress indicator
        /// </summary>
        public event RoutedEventHandler ShowProgress
        {
            add { AddHandler(ShowProgressEvent, value); }
            remove { RemoveHandler(ShowProgressEvent, value); }
        }

        /// <summary>
        /// Raised when the browser stops loading, to close the progress indicator
        /// </summary>
        public event RoutedEventHandler CloseProgress
        {
            add { AddHandler(CloseProgressEvent, value); }
            remove { RemoveHandler(CloseProgressEvent, value); }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Makes the control its own request and life-span handler and follows its loading state.
        /// </summary>
        private void AttachHandlers()
        {
            RequestHandler = this;
            LifeSpanHandler = this;
            LoadingStateChanged += CefWebControl_LoadingStateChanged;
        }

        /// <summary>
        /// Raises ShowProgress or CloseProgress on the UI thread (the browser reports from its own threads).
        /// </summary>
        private void CefWebControl_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            RoutedEvent routedEvent = e.IsLoading ? ShowProgressEvent : CloseProgressEvent;
            Dispatcher.Invoke(() => RaiseEvent(new RoutedEventArgs(routedEvent, this)));
        }

        /// <summary>
        /// Detaches the loading handler.
        /// </summary>
        /// <param name="disposing">Whether the control is being disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LoadingStateChanged -= CefWebControl_LoadingStateChanged;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region IRequestHandler

        /// <summary>
        /// Lets the application's own pages (the resource scheme, and HTML loaded as data) and the
        /// allowed domains load; cancels everything else.
        /// </summary>
        /// <returns>true to cancel the navigation.</returns>
        public virtual bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            Uri uri;
            if (!Uri.TryCreate(request.Url, UriKind.Absolute, out uri))
            {
                Log.Error(TAG, "Navigation blocked - " + request.Url, null);
                return true;
            }

            if (uri.Scheme == EmbeddedResourceSchemeHandlerFactory.SchemeName || uri.Scheme == "data")
            {
                return false;
            }

            string host = uri.Host.ToLowerInvariant();
            bool allowed = allowList.Any(domain => host == domain || host.EndsWith("." + domain, StringComparison.Ordinal));
            if (!allowed)
            {
                Log.Error(TAG, "Navigation blocked - " + request.Url, null);
            }

            return !allowed;
        }

        /// <summary>
        /// Lets the navigation proceed.
        /// </summary>
        public virtual bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        /// <summary>
        /// Uses the default request handling.
        /// </summary>
        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return null;
        }

        /// <summary>
        /// Gives no credentials.
        /// </summary>
        public virtual bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            return false;
        }

        /// <summary>
        /// Refuses more storage quota.
        /// </summary>
        public virtual bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            return false;
        }

        /// <summary>
        /// Refuses pages with an invalid certificate.
        /// </summary>
        /// <returns>true, to cancel the request.</returns>
        public virtual bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            Log.Error(TAG, "Certificate error - " + requestUrl, null);
            return true;
        }

        /// <summary>
        /// Selects no client certificate.
        /// </summary>
        public virtual bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            return false;
        }

        /// <summary>
        /// Logs the crash.
        /// </summary>
        public virtual void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
        {
            Log.Error(TAG, "Plugin crash reported", null);
        }

        /// <summary>
        /// Nothing to do.
        /// </summary>
        public virtual void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Logs how the render process ended.
        /// </summary>
        public virtual void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            Log.Error(TAG, "CEF Browser- render process ended: " + status, null);
        }

        /// <summary>
        /// Nothing to do.
        /// </summary>
        public virtual void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        #endregion

        #region ILifeSpanHandler

        /// <summary>
        /// Opens no pop-ups.
        /// </summary>
        /// <returns>true, to cancel the pop-up.</returns>
        public virtual bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            newBrowser = null;
            Log.Info(TAG, "Pop-up not opened - " + targetUrl, null);
            return true;
        }

        /// <summary>
        /// Nothing to do.
        /// </summary>
        public virtual void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Lets the browser close.
        /// </summary>
        public virtual bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            return false;
        }

        /// <summary>
        /// Nothing to do.
        /// </summary>
        public virtual void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        #endregion

        #region IContextMenuHandler

        /// <summary>
        /// Empties the menu, so none shows.
        /// </summary>
        public virtual void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
        }

        /// <summary>
        /// Handles no command.
        /// </summary>
        public virtual bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        /// <summary>
        /// Nothing to do.
        /// </summary>
        public virtual void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        /// <summary>
        /// Shows no custom menu.
        /// </summary>
        public virtual bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }

        #endregion
    }
}
