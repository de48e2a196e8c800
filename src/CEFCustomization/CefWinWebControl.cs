using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Input;
using CefSharp;
using CefSharp.WinForms;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Views.CEFCustomization
{
    /// <summary>
    /// CEF Custom control that override and do set of activities over CEF
    /// </summary>
    /// <seealso cref="CefSharp.WinForms.ChromiumWebBrowser" />
    /// <seealso cref="CefSharp.IRequestHandler" />
    /// <seealso cref="CefSharp.ILifeSpanHandler" />
    /// <seealso cref="CefSharp.IContextMenuHandler" />
    public class CefWinWebControl : ChromiumWebBrowser, IRequestHandler, ILifeSpanHandler, IContextMenuHandler
    {
        /// <summary>
        /// Logging tag
        /// </summary>
        private static readonly string TAG = typeof(CefWinWebControl).ToString();

        /// <summary>
        /// My URL allow-list
        /// </summary>
        private readonly IList<string> myUrlAllowList = new List<string>();

        /// <summary>
        /// The interception enabled
        /// </summary>
        public static bool interceptionEnabled = false;

        /// <summary>
        /// The decoded URL
        /// </summary>
        public static string decodedURL = string.Empty;

        /// <summary>
        /// The upload bytes
        /// </summary>
        private static byte[] uploadBytes = null;

        /// <summary>
        /// Whether the current navigation is blocked
        /// </summary>
        private bool blocked;

        /// <summary>
        /// The handlers for browser callbacks
        /// </summary>
        private ICefHandlers myHandlers;

        /// <summary>
        /// The cursor in use when the control was created
        /// </summary>
        private Cursor defCursor;

        /// <summary>
        /// Whether the fields have been initialized
        /// </summary>
        private bool initialized;

        /// <summary>
        /// The managed browser adapter
        /// </summary>
        private ManagedCefBrowserAdapter managedCefBrowserAdapter;

        /// <summary>
        /// Upload Bytes
        /// </summary>
        public static byte[] UploadBytes
        {
            get
            {
                return uploadBytes;
            }

            set
            {
                uploadBytes = value;
            }
        }

        /// <summary>
        /// The extra headers
        /// </summary>
        private static Dictionary<string, string> extraHeaders = null;

        /// <summary>
        /// Extra headers
        /// </summary>
        public static Dictionary<string, string> ExtraHeaders
        {
            get
            {
                return extraHeaders;
            }

            set
            {
                extraHeaders = value;
            }
        }

        /// <summary>
        /// The is crashed
        /// </summary>
        public static bool IsCrashed = false;

        /// <summary>
        /// Sets the handlers.
        /// </summary>
        /// <param name="handlers">The handlers.</param>
        public void SetHandlers(ICefHandlers handlers)
        {
            myHandlers = handlers;
        }

        /// <summary>
        /// CefWinWebControl class constructor
        /// </summary>
        /// <param name="path">Htm URL</param>
        public CefWinWebControl(string path)
            : base(path)
        {
            // The allow-list is built before the request handler is attached, so the first
            // navigation is already checked against it.
            SetBrowserAllowList();
            // Throws if Cef has not been initialized, so the control cannot be created before
            // Cef.Initialize has run.
            InitializeFieldsAndCefIfRequired();
            AttachHandlers();
            IsBrowserInitializedChanged += CefWinWebControl_Initialized;
            LoadError += CefWinWebControl_LoadError;
            LoadingStateChanged += this.CefWinWebControl_LoadingStateChanged;

            // Captured so that UnregisterEvents can restore the cursor in effect when the control
            // was created.
            defCursor = Mouse.OverrideCursor;
        }

        /// <summary>
        /// Initializes the fields and cef if required.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cef::Initialize() failed</exception>
        private void InitializeFieldsAndCefIfRequired()
        {
            // Guards against a second run creating a second adapter or registering the control
            // with Cef twice.
            if (!initialized)
            {
                if (Cef.IsInitialized == false)
                {
                    throw new InvalidOperationException("Cef::Initialize() failed");
                }

                // Registers the control with Cef, so Cef shutdown can dispose it if it is still
                // alive.
                Cef.AddDisposable(this);

                if (this.BrowserSettings == null)
                {
                    this.BrowserSettings = new BrowserSettings();
                }

                // Owned by this control and disposed in Dispose.
                managedCefBrowserAdapter = new ManagedCefBrowserAdapter(this, false);

                this.initialized = true;
            }
        }

        /// <summary>
        /// Handler for CEF Loading status event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">LoadingStateChangedEventArgs with status flag</param>
        private void CefWinWebControl_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            ////Check if CEf is loading data. If Yes, raise event for MainWindow to show progress indicator
            if (e != null)
            {
                // Marshals to the UI thread because WPF elements can only be touched there. Invoke
                // is synchronous, so the calling thread waits until the main window has raised the
                // event.
                if (e.IsLoading)
                {
                    // With no running WPF application there is no main window to raise on, so the
                    // progress events are skipped.
                    if (ShowProgressEvent != null && Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Application.Current.MainWindow.RaiseEvent(new RoutedEventArgs(ShowProgressEvent, this));
                        });
                    }
                }
                else
                {
                    if (CloseProgressEvent != null && Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Application.Current.MainWindow.RaiseEvent(new RoutedEventArgs(CloseProgressEvent, this));
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Raised on the main window when the browser stops loading, to close the progress indicator
        /// </summary>
        public event RoutedEventHandler CloseProgress
        {
            // Handlers are stored on the main window, not on this control, because that is where
            // the events are raised. Subscribing needs Application.Current and its MainWindow to
            // be non-null at that moment.
            add { Application.Current.MainWindow.AddHandler(CloseProgressEvent, value); }
            remove { Application.Current.MainWindow.RemoveHandler(CloseProgressEvent, value); }
        }

        /// <summary>
        /// Raised on the main window when the browser starts loading, to show the progress indicator
        /// </summary>
        public event RoutedEventHandler ShowProgress
        {
            // Handlers are stored on the main window, not on this control, because that is where
            // the events are raised. Subscribing needs Application.Current and its MainWindow to
            // be non-null at that moment.
            add { Application.Current.MainWindow.AddHandler(ShowProgressEvent, value); }
            remove { Application.Current.MainWindow.RemoveHandler(ShowProgressEvent, value); }
        }

        /// <summary>
        /// Routed event raised when the browser stops loading
        /// </summary>
        public static readonly RoutedEvent CloseProgressEvent = EventManager.RegisterRoutedEvent("CloseProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CefWinWebControl));

        /// <summary>
        /// Routed event raised when the browser starts loading
        /// </summary>
        public static readonly RoutedEvent ShowProgressEvent = EventManager.RegisterRoutedEvent("ShowProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CefWinWebControl));

        /// <summary>
        /// Handle the CEF error status
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">LoadErrorEvent with status code</param>
        private void CefWinWebControl_LoadError(object sender, LoadErrorEventArgs e)
        {
            // Only main-frame errors reported after loading has stopped are logged; sub-frame
            // errors and errors while loading continues are ignored.
            if (e.Frame.IsMain && !e.Browser.IsLoading)
            {
                Log.Error(TAG, "Following error came - " + e.ErrorText, null);
            }
        }

        /// <summary>
        /// Call on Browswer control initialization
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Arguments EventArgs</param>
        public virtual void CefWinWebControl_Initialized(object sender, EventArgs e)
        {
            var host = this.GetBrowserHost();
            // Turns on accessibility for the browser host once it exists.
            host.SetAccessibilityState(CefState.Enabled);

            Log.Info(TAG, "The CEF Browser instance has been initialised", null);
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposing">Flag to check if object needs to be disposed as well.</param>
        protected override void Dispose(bool disposing)
        {
            // Events and the adapter are released only on an explicit Dispose, not from a
            // finalizer.
            if (disposing)
            {
                UnregisterEvents();
                managedCefBrowserAdapter?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Detach the event handler on dispose
        /// </summary>
        private void UnregisterEvents()
        {
            // Without a WPF application the handlers stay attached and the cursor is not restored.
            if (Application.Current == null)
            {
                return;
            }

            // Runs on the UI thread because Mouse.OverrideCursor may only be changed there.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsBrowserInitializedChanged -= CefWinWebControl_Initialized;
                LoadError -= this.CefWinWebControl_LoadError;
                this.LoadingStateChanged -= this.CefWinWebControl_LoadingStateChanged;
                if (Mouse.OverrideCursor != defCursor)
                {
                    Mouse.OverrideCursor = defCursor;
                }
            });
        }

        /// <summary>
        /// Attach handlers on control properties
        /// </summary>
        private void AttachHandlers()
        {
            // The control answers its own request, context-menu and life-span callbacks.
            this.RequestHandler = this;
            this.MenuHandler = this;
            this.LifeSpanHandler = this;
        }

        /// <summary>
        /// Sets the browser URL allow-list.
        /// </summary>
        private void SetBrowserAllowList()
        {
            Log.Info(TAG, "CEF::Custom Control Loaded", null);

            myUrlAllowList.Clear();

            // Entries are separated by ';' and empty entries are dropped, so "a.com;;b.com" gives
            // two entries.
            var allowSplits = CEFConstants.CEF_DOMAIN_ALLOW_LIST.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (allowSplits != null)
            {
                foreach (var splitSite in allowSplits)
                {
                    myUrlAllowList.Add(splitSite);
                }
            }

            var tempPath = Path.GetTempPath();

            //// Allow all pages inside the temp folder
            if (!string.IsNullOrEmpty(tempPath))
            {
                try
                {
                    Uri tempUri = new Uri(tempPath);
                    myUrlAllowList.Add(tempUri.AbsoluteUri);
                }
                catch (Exception)
                {
                    // A temp path that cannot be turned into a URI is logged and left off the
                    // list; construction continues.
                    Log.Error(TAG, "Unable to allow the URI" + tempPath, null);
                }
            }

            //// Enable if alowed URL list have any entry
            if (myUrlAllowList != null && myUrlAllowList.Any())
            {
                // Navigation starts out blocked whenever there is at least one allow-list entry.
                blocked = true;
            }
        }

        /// <summary>
        /// Called to allow the browser to replace the response data.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <returns>
        ///  It must return an object instance that implements the IResponseFilter interface or NULL to indicate
        ///  no filtering will be applied.
        /// </returns>
        public virtual IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl,IBrowser browser,IFrame frame,IRequest request,IResponse response)
        {
            return null;
        }

        /// <summary>
        /// Called before browser navigation. If the navigation is allowed return false otherwise return true.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <param name="userGesture">If set to <c>true</c> user gesture.</param>
        /// <param name="isRedirect">isRedirect indicates whether the navigation is a result of a server redirect or not.</param>
        /// <returns>
        ///   true to cancel the navigation or false to allow the navigation to proceed.
        /// </returns>
        public virtual bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            // Load the html that contains the HTML Form from application resource file.
            if (request.Url.StartsWith("asset://"))
            {
                string html = string.Empty;
                Assembly assembly = Assembly.GetEntryAssembly();
                string resourceName = request.Url.Replace("asset://", "");
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    // No such page in the program: the navigation is cancelled.
                    if (stream == null)
                    {
                        // Returning true cancels the navigation when no resource has that name.
                        return true;
                    }

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        html = reader.ReadToEnd();
                    }
                }

                // The HTML is loaded under the request URL, so the page keeps that address.
                this.LoadHtml(html, request.Url);

                return false;
            }

            // Reset on every navigation, so the result depends only on this URL.
            blocked = true;
            string url = string.Empty;
            // Throws for a URL that does not parse as absolute.
            var uri = new Uri(request.Url);
            if (uri.GetLeftPart(UriPartial.Scheme) == "file://")
            {
                // File URLs are compared in full so that the folder prefix can be checked.
                url = uri.ToString();
            }
            else
            {
                url = uri.Host;
            }

            //// A host is allowed if it is an allowed domain or a subdomain of one; a file if it lies under an allowed folder
            foreach (string urlAllowed in myUrlAllowList)
            {
                // Both sides are unescaped so that an encoded folder such as "My%20Docs" matches a
                // path with a space.
                string allowed = Uri.UnescapeDataString(urlAllowed);
                string target = Uri.UnescapeDataString(url);
                if (target == allowed || target.EndsWith("." + allowed, StringComparison.Ordinal) || (uri.IsFile && target.StartsWith(allowed, StringComparison.Ordinal)))
                {
                    blocked = false;
                    break;
                }
            }

            // True cancels the navigation; it stays true when no allow-list entry matched.
            return blocked;
        }

        /// <summary>
        /// Called before browser gets cookies
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <returns> true to allow getting cookie otherwise false</returns>
        public virtual bool CanGetCookies(IWebBrowser browserControl,IBrowser browser,IFrame frame,IRequest request)
        {
            return true;
        }

        /// <summary>
        /// Called before setting cookie
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <param name="cookie">The cookie.</param>
        /// <returns>true to allow cookie setting otherwise false</returns>
        public virtual bool CanSetCookie(IWebBrowser browserControl,IBrowser browser,IFrame frame,IRequest request,Cookie cookie)
        {
            return true;
        }

        /// <summary>
        /// Called before loading the resource
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <param name="callback">The callback to be executed when query completes.</param>
        /// <returns>
        ///  Cancel when the handlers report true, otherwise Continue.
        /// </returns>
        public virtual CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl,IBrowser browser,IFrame frame,IRequest request,IRequestCallback callback)
        {
            var cancelLoad = false;

            // The handlers report their decision through this delegate. Only a call made before
            // OnBeforeResourceLoad returns has any effect, because the value is read straight
            // afterwards.
            Action<bool> setCancelLoad = result =>
            {
                cancelLoad = result;
            };

            if (myHandlers != null)
            {
                myHandlers.OnBeforeResourceLoad(request, setCancelLoad);
            }

            if (cancelLoad)
            {
                return CefReturnValue.Cancel;
            }
            
            // Without handlers every resource loads.
            return CefReturnValue.Continue;
        }

        /// <summary>
        /// Called when the SSL certificate of a request is invalid.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="errorCode">Error code.</param>
        /// <param name="requestUrl">Request URL.</param>
        /// <param name="sslInfo">SSL Info.</param>
        /// <param name="callback">A callback to be executed when the SSL certificate is is evaluated.</param>
        /// <returns>
        ///  true to cancel the request immediately or false otherwise.
        /// </returns>
        public virtual bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            Log.Error(TAG, "Certificate error caused internally", null);
            // Any certificate error cancels the request at once; the callback is never used, so
            // the user is never asked.
            return true;
        }

        /// <summary>
        /// Called when an opener (window.opener) tries to navigate the browser. If this function returns true the navigation will not be performed otherwise.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="targetUrl">The target URL.</param>
        /// <param name="targetDisposition">The target disposition.</param>
        /// <param name="userGesture">If set to <c>true</c> user gesture.</param>
        /// <returns>
        /// true to cancel the navigation or false to allow the navigation to proceed.
        /// </returns>
        public virtual bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // Navigations from an opener are always allowed.
            return false;
        }

        /// <summary>
        /// Called on the CEF to handle plugin crash event
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="pluginPath">Plugin path.</param>
        public virtual void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
        {
            Log.Error(TAG, "Plugin crash reported", null);
        }

        /// <summary>
        /// Called before OS-level protocol handler execution.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="url">The URL.</param>
        /// <returns>true if the scheme is a standard scheme, or if the registered handler returns true; otherwise, false</returns>
        public virtual bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
        {
            return true;
        }

        /// <summary>
        /// The last chance locally to decide if a quote request
        /// <para>
        /// If CEFSHRP detects a new quota value on webpage,then this method get called. The method can return true if the new value (newSize param) should be allowed or false to disallow the request.
        /// </para>
        /// </summary>
        /// <param name="browserControl">The control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="originUrl">Origin URL.</param>
        /// <param name="newSize">Actual size of new storage quota.</param>
        /// <param name="callback">Response Callback.</param>
        /// <returns>
        ///   true to continue the request or false to cancel still.
        /// </returns>
        public virtual bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            return true;
        }

        /// <summary>
        /// The OnRenderProcess is an interface method to trigger callback for the event OnRenderProcessTerminated.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="status">Status</param>
        public virtual void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            //// CefTerminationStatus.ProcessCrashed => The renderer process crashed.
            if (status == CefTerminationStatus.ProcessCrashed)
            {
                // Static, so it is shared by all instances; nothing in this class resets it to
                // false.
                IsCrashed = true;
                Log.Error(TAG, "CEF Browser- Browser process was Crashed", null);
            }
            //// CefTerminationStatus.ProcessWasKilled => The renderer process was killed.
            if (status == CefTerminationStatus.ProcessWasKilled)
            {
                Log.Error(TAG, "CEF Browser- Browser process was killed", null);
            }
            //// CefTerminationStatus.AbnormalTermination => The renderer process ended abnormally.
            if (status == CefTerminationStatus.AbnormalTermination)
            {
                Log.Error(TAG, "CEF Browser- Browser process was terminated abnormally", null);
            }
            // The handlers are told about every termination status before events are detached.
            if (myHandlers != null)
            {
                myHandlers.OnRenderProcessTerminated(browserControl, browser, status);
            }

            // Runs for every status, including those not logged above.
            UnregisterEvents();
        }

        /// <summary>
        /// Developers can handle this event to get a free flow JavaScript environment.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        public virtual void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Called when a resource load is complete.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <param name="status">Load status.</param>
        /// <param name="receivedContentLength">Bytes Received length.</param>
        public virtual void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
        }

        /// <summary>
        /// OnResourceRedirect is called when a request is about to be redirected.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <param name="newUrl">New URL</param>
        public virtual void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response,ref string newUrl)
        {
        }

        /// <summary>
        /// Called on the UI thread when a resource response is received.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <returns>To redirect or retry the request, modify the |handled| parameter and return true</returns>
        public virtual bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            // Interception is one-shot and static: the first response seen by any instance while
            // it is enabled uses the pending body, headers and URL.
            if (!interceptionEnabled)
            {
                return false;
            }

            try
            {
                // The request is turned into a POST to decodedURL carrying UploadBytes and
                // ExtraHeaders. Returning true makes CEF reissue the modified request.
                request.Method = "POST";

                if (request.PostData == null)
                {
                    // A request without a body, such as a GET, has no post data until it is
                    // initialized.
                    request.InitializePostData();
                }

                var postData = request.PostData.CreatePostDataElement();
                // When UploadBytes is null an empty element is still added to the body.
                if (UploadBytes != null)
                {
                    postData.Bytes = UploadBytes;
                }

                request.PostData.AddElement(postData);

                if (ExtraHeaders != null)
                {
                    NameValueCollection headers = request.Headers;

                    foreach (KeyValuePair<string, string> kvp in ExtraHeaders)
                    {
                        // NameValueCollection.Add appends to an existing key, so a header name
                        // given twice ends up with both values. A null key or value throws and is
                        // handled below.
                        headers.Add(kvp.Key.Trim(), kvp.Value.Trim());
                    }

                    request.Headers = headers;
                }

                request.Url = decodedURL;
                // Cleared only after success, so the next response passes through unchanged.
                interceptionEnabled = false;
                UploadBytes = null;
                ExtraHeaders = null;
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "The CEF request interception caused exception -  " + ex, null);
                // On failure only the flag is cleared; UploadBytes and ExtraHeaders remain set for
                // the next time interception is enabled.
                interceptionEnabled = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called to allow the client to select a client certificate to be returned.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="isProxy">if set to <c>true</c> is proxy.</param>
        /// <param name="host">Host</param>
        /// <param name="port">The port.</param>
        /// <param name="certificates">Certificates</param>
        /// <param name="callback">The callback.</param>
        /// <returns>True if this class will handle callback.</returns>
        public virtual bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            return false;
        }

        /// <summary>
        /// Called on the UI thread when document.ready method get the callback event.
        /// </summary>
        /// <param name="chromiumWebBrowser">The Chromium Web Browser Object.</param>
        /// <param name="browser">The Browser.</param>
        public virtual void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        /// <summary>
        /// Called on the IO thread when the browser needs credentials from the user.
        /// </summary>
        /// <param name="chromiumWebBrowser">The Chromium Web Browser Object.</param>
        /// <param name="browser">The browser object.</param>
        /// <param name="originUrl">Original Url.</param>
        /// <param name="isProxy">True if proxy is set.</param>
        /// <param name="host">Host Name.</param>
        /// <param name="port">The port.</param>
        /// <param name="realm">Realm</param>
        /// <param name="scheme">Scheme to be used.</param>
        /// <param name="callback">The callback.</param>
        /// <returns>To handle this event return true and execute the callback either synchronously or asynchronously,for the default behavior return false.</returns>
        public virtual bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            return true;
        }

        /// <summary>
        /// Called on the IO thread before a resource request is loaded.
        /// </summary>
        /// <param name="chromiumWebBrowser">The Chromium web browser object.</param>
        /// <param name="browser">The browser object.</param>
        /// <param name="frame">The frame object.</param>
        /// <param name="request">The request.</param>
        /// <param name="isNavigation">True if Request is for a navigation.</param>
        /// <param name="isDownload">True if Request is for a download.</param>
        /// <param name="requestInitiator">The request initiator.</param>
        /// <param name="disableDefaultHandling">Out parameter.</param>
        /// <returns>A handler that asks this control's OnBeforeResourceLoad whether the resource may load, and its OnResourceResponse whether to redirect or retry it.</returns>
        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            // A new handler is made for each request. Only OnBeforeResourceLoad and
            // OnResourceResponse go through this control; the other callbacks keep the base class
            // behaviour.
            return new ControlResourceRequestHandler(this);
        }

        /// <summary>
        /// Hands the browser's per-request questions to the control's OnBeforeResourceLoad and OnResourceResponse.
        /// </summary>
        private class ControlResourceRequestHandler : CefSharp.Handler.ResourceRequestHandler
        {
            private readonly CefWinWebControl control;

            public ControlResourceRequestHandler(CefWinWebControl control)
            {
                this.control = control;
            }

            protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
            {
                return control.OnBeforeResourceLoad(chromiumWebBrowser, browser, frame, request, callback);
            }

            protected override bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
            {
                return control.OnResourceResponse(chromiumWebBrowser, browser, frame, request, response);
            }
        }

        /// <summary>
        /// This method is called before a pop-up is launched. The target URL is opened outside the application.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="targetUrl">The target URL.</param>
        /// <param name="targetFrameName">Target frame name.</param>
        /// <param name="targetDisposition">The target disposition.</param>
        /// <param name="userGesture">If set to <c>true</c> user gesture.</param>
        /// <param name="popupFeatures">Created window settings.</param>
        /// <param name="windowInfo">The window information.</param>
        /// <param name="browserSettings">The browser settings.</param>
        /// <param name="noJavascriptAccess">
        /// Pop-up browser should execute Javascript or not override this field to false
        /// in the event handler.
        /// </param>
        /// <param name="newBrowser">New browser</param>
        /// <returns>To cancel creation return true or other wise false.</returns>
        public virtual bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            // No in-app pop-up window is ever created.
            newBrowser = null;

            Uri popupUri;
            if (Uri.TryCreate(targetUrl, UriKind.Absolute, out popupUri)
                && (popupUri.Scheme == Uri.UriSchemeHttp || popupUri.Scheme == Uri.UriSchemeHttps))
            {
                // Only absolute http and https URLs are handed to the system to open; anything
                // else is only logged.
                Process.Start(popupUri.AbsoluteUri);
            }
            else
            {
                Log.Error(TAG, "Pop-up URL was not opened - " + targetUrl, null);
            }

            // Always cancels the in-app pop-up, whether or not the URL was opened outside.
            return true;
        }

        /// <summary>
        /// Called after a new browser is created.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        public virtual void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Called before closing a browser.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <returns>True if the browser is already disposed, otherwise false.</returns>
        public virtual bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            // False lets the close continue normally.
            if (browser.IsDisposed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called just before a browser is destroyed.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        public virtual void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Called before a context menu is displayed.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="model">The model.</param>
        public virtual void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Clearing every item leaves nothing to show, so no context menu appears.
            model.Clear();
        }

        /// <summary>
        /// Called to execute a command on the context menu.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="commandId">Command Id.</param>
        /// <param name="eventFlags">Event flags.</param>
        /// <returns>True to cancel the processing of the command or false otherwise.</returns>
        public virtual bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        /// <summary>
        /// Called when the context menu is closed.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        public virtual void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        /// <summary>
        /// Called before a context menu is displayed.
        /// </summary>
        /// <param name="browserControl">The browser control.</param>
        /// <param name="browser">The browser.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="model">The model.</param>
        /// <param name="callback">Callback interface used for continuation.</param>
        /// <returns>
        /// True is executed else false.
        /// </returns>
        public virtual bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // False lets CEF run the context menu itself.
            return false;
        }
    }
}
