// Stand-in for the embedded-browser library: the interfaces the program's files use or implement.
// Handler members match the implementations in CefWinWebControl exactly (they are implicit).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography.X509Certificates;
using CefSharp.Event;

namespace CefSharp
{
    /// <summary>What the WPF and the Windows Forms browser controls share.</summary>
    public interface IWebBrowser : IDisposable
    {
    }

    /// <summary>A browser instance (one per control).</summary>
    public interface IBrowser
    {
        /// <summary>Whether the browser is loading.</summary>
        bool IsLoading { get; }

        /// <summary>Whether the browser has been disposed.</summary>
        bool IsDisposed { get; }
    }

    /// <summary>The host side of a browser.</summary>
    public interface IBrowserHost
    {
        /// <summary>Turns accessibility support on or off.</summary>
        void SetAccessibilityState(CefState accessibilityState);
    }

    /// <summary>A frame of a page.</summary>
    public interface IFrame
    {
        /// <summary>Whether this is the main (top-level) frame.</summary>
        bool IsMain { get; }

        /// <summary>The frame's URL.</summary>
        string Url { get; }

        /// <summary>Runs a script in the frame without waiting; the URL and line only label it in error reports.</summary>
        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
    }

    /// <summary>A resource request.</summary>
    public interface IRequest
    {
        /// <summary>The URL.</summary>
        string Url { get; set; }

        /// <summary>The method (GET, POST, ...).</summary>
        string Method { get; set; }

        /// <summary>The headers.</summary>
        NameValueCollection Headers { get; set; }

        /// <summary>The body; null until <see cref="InitializePostData"/> is called or a body is set.</summary>
        IPostData PostData { get; }

        /// <summary>Gives the request an empty body if it has none.</summary>
        void InitializePostData();
    }

    /// <summary>A request body.</summary>
    public interface IPostData
    {
        /// <summary>The parts of the body, in order.</summary>
        IList<IPostDataElement> Elements { get; }

        /// <summary>Makes a new, empty part (not yet added).</summary>
        IPostDataElement CreatePostDataElement();

        /// <summary>Adds a part; false if it is null or already added.</summary>
        bool AddElement(IPostDataElement element);
    }

    /// <summary>One part of a request body.</summary>
    public interface IPostDataElement
    {
        /// <summary>The bytes of the part.</summary>
        byte[] Bytes { get; set; }
    }

    /// <summary>Continues or cancels a request handled asynchronously.</summary>
    public interface ICallback
    {
        /// <summary>Lets the request go on.</summary>
        void Continue();

        /// <summary>Cancels the request.</summary>
        void Cancel();
    }

    /// <summary>Serves one request with a response.</summary>
    public interface IResourceHandler : IDisposable
    {
        /// <summary>Begins handling <paramref name="request"/>.</summary>
        CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback);
    }

    /// <summary>Makes the resource handler for each request of a registered scheme.</summary>
    public interface ISchemeHandlerFactory
    {
        /// <summary>Returns the handler for <paramref name="request"/>, or null to let the request go on unhandled.</summary>
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    /// <summary>The cookie store of the engine.</summary>
    public interface ICookieManager
    {
        /// <summary>Deletes the cookies of <paramref name="url"/> named <paramref name="name"/>; empty means all.</summary>
        bool DeleteCookies(string url = null, string name = null);
    }

    /// <summary>The objects bound into page scripts by name.</summary>
    public interface IJavascriptObjectRepository
    {
        /// <summary>Raised when a page asks for a name nothing is registered under.</summary>
        event EventHandler<JavascriptBindingEventArgs> ResolveObject;

        /// <summary>Raised when a registered object has been bound into a page.</summary>
        event EventHandler<JavascriptBindingCompleteEventArgs> ObjectBoundInJavascript;

        /// <summary>Registers <paramref name="objectToBind"/> under <paramref name="name"/>.</summary>
        void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null);
    }

    /// <summary>Browser settings (marker).</summary>
    public interface IBrowserSettings
    {
    }

    /// <summary>A response (marker).</summary>
    public interface IResponse
    {
    }

    /// <summary>A response filter (marker).</summary>
    public interface IResponseFilter
    {
    }

    /// <summary>Callback of a request decision (marker).</summary>
    public interface IRequestCallback
    {
    }

    /// <summary>Certificate information (marker).</summary>
    public interface ISslInfo
    {
    }

    /// <summary>Callback for choosing a client certificate (marker).</summary>
    public interface ISelectClientCertificateCallback
    {
    }

    /// <summary>Callback for credentials (marker).</summary>
    public interface IAuthCallback
    {
    }

    /// <summary>Per-request handler, which the browser asks before it loads a resource and when its response arrives.</summary>
    public interface IResourceRequestHandler
    {
        /// <summary>Whether the resource may load: Continue, or Cancel to drop it.</summary>
        CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback);

        /// <summary>A response arrived; true to redirect or retry the request as changed.</summary>
        bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response);
    }

    /// <summary>Features asked for by a pop-up (marker).</summary>
    public interface IPopupFeatures
    {
    }

    /// <summary>Window information of a new browser (marker).</summary>
    public interface IWindowInfo
    {
    }

    /// <summary>Where and on what a context menu was asked for (marker).</summary>
    public interface IContextMenuParams
    {
    }

    /// <summary>Callback of a custom context menu (marker).</summary>
    public interface IRunContextMenuCallback
    {
    }

    /// <summary>The items of a context menu.</summary>
    public interface IMenuModel
    {
        /// <summary>Removes every item.</summary>
        bool Clear();
    }

    /// <summary>Navigation and request events of a browser.</summary>
    public interface IRequestHandler
    {
        /// <summary>Before a navigation; true cancels it.</summary>
        bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);

        /// <summary>A URL asked to open in another tab; true cancels it.</summary>
        bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture);

        /// <summary>Returns the per-request handler, or null for the default.</summary>
        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);

        /// <summary>Credentials are needed; true if the callback will be used.</summary>
        bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);

        /// <summary>A page asks for storage quota.</summary>
        bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback);

        /// <summary>A certificate is invalid.</summary>
        bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);

        /// <summary>A client certificate must be chosen.</summary>
        bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);

        /// <summary>A plug-in crashed.</summary>
        void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath);

        /// <summary>The render view is ready.</summary>
        void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser);

        /// <summary>The render process ended.</summary>
        void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status);

        /// <summary>The main frame's document is available.</summary>
        void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }

    /// <summary>Pop-up and life-span events of a browser.</summary>
    public interface ILifeSpanHandler
    {
        /// <summary>Before a pop-up opens; true cancels it.</summary>
        bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);

        /// <summary>After a browser is created.</summary>
        void OnAfterCreated(IWebBrowser browserControl, IBrowser browser);

        /// <summary>A browser is asked to close.</summary>
        bool DoClose(IWebBrowser browserControl, IBrowser browser);

        /// <summary>Just before a browser is destroyed.</summary>
        void OnBeforeClose(IWebBrowser browserControl, IBrowser browser);
    }

    /// <summary>Context-menu events of a browser.</summary>
    public interface IContextMenuHandler
    {
        /// <summary>Before the menu shows; the model can be changed.</summary>
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        /// <summary>A menu command was chosen; true if handled.</summary>
        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        /// <summary>The menu closed.</summary>
        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);

        /// <summary>Shows a custom menu; true if handled.</summary>
        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }
}
