/*
 * Hosts an embedded Chromium browser showing a local step page, and pushes three pieces of
 * interview markup (history, header and step) into it by calling functions of that page. Each
 * setter caches its markup and sends it at once if the browser is initialized. SetJSSections
 * resends all three cached values, but only after both the control's Loaded event and the page's
 * binding of ttInterviewStepCustomObject have happened, so markup set earlier still reaches the
 * page. The control also hosts native windows for a toolbar and a forms view, switches visibility
 * between the browser and the forms container, and raises FormsModeCallback on request.
 */
using CefSharp;
using CefSharp.Wpf;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.CEFCustomization;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Ttd.Views.Native.TurboTax.Interview
{
    /// <summary>
    /// Interaction logic for TTInterviewUC.xaml
    /// </summary>
    public partial class TTInterviewUC : UserControl, IWebPlayer, IDisposable
    {
        private static readonly string TAG = typeof(TTInterviewUC).ToString();
        /// <summary>
        /// Created in InjectObject with a reference to this control, and registered with the page
        /// under the name ttInterviewStepCustomObject.
        /// </summary>
        public TTInterviewStepCustomObject TTInterviewStepCustomObj;
        private CefWebControl browser;
        /// <summary>
        /// Gates executeJS: while this is false, the markup setters only cache their values.
        /// </summary>
        private bool isBrowserInitialized;
        /// <summary>
        /// These three hold the last markup given to each setter, so SetJSSections can send it
        /// again.
        /// </summary>
        private string interviewHeader;
        private string stepMarkup;
        private string historyMarkup;
        public event EventHandler<FormsModeCallbackEventArgs> FormsModeCallback;
        /// <summary>
        /// Loaded and the script binding can arrive in either order, and each handler sets its own
        /// flag and then calls SetJSSections, so whichever comes last sends the markup.
        /// </summary>
        private bool isBrowserLoaded = false;
        private bool isJSInjected = false;

        public CefWebControl Browser
        {
            get
            {
                return browser;
            }
        }

        public TTInterviewUC()
        {
            InitializeComponent();
            // InitializeBrowser subscribes its own Loaded handler before this one, so both run
            // when the control loads.
            InitializeBrowser();
            this.Loaded += BrowserUserControl_Loaded;
        }

        private void BrowserUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CEFStartUp.GetInstance().SetCommonContextMenu(browser);
        }

        private void InitializeBrowser()
        {
            CEFStartUp.GetInstance().InitSettings();
            // The CefSharp settings are initialized before this control's browser is constructed.
            browser = new CefWebControl("resource://assets/turbotax/step.html");
            this.cefPlaceHolder.Content = browser;

            // The binding handler is attached before the object is registered, so no
            // binding-complete notice can arrive before the handler is in place.
            this.InjectObject();
            browser.IsBrowserInitializedChanged += OnIsBrowserInitializedChanged;

            this.Loaded += TTInterviewUC_Loaded;
        }

        private void OnIsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Adapts the dependency-property change event to the plain EventArgs handler.
            Browser_IsBrowserInitializedChanged(sender, System.EventArgs.Empty);
        }
        private void TTInterviewUC_Loaded(object sender, RoutedEventArgs e)
        {
            this.isBrowserLoaded = true;
            this.SetJSSections();
        }
        private void Browser_IsBrowserInitializedChanged(object sender, System.EventArgs e)
        {
            // Copies the browser's current state rather than setting true, so the flag follows the
            // browser in both directions.
            this.isBrowserInitialized = browser.IsBrowserInitialized;
            // The developer tools open every time the initialized state changes.
            ShowDevTools();
            SetJSSections();
        }

        private void InjectObject()
        {
            this.TTInterviewStepCustomObj = new TTInterviewStepCustomObject(this);
            this.browser.JavascriptObjectRepository.ObjectBoundInJavascript += this.onJSObjectInjected;
            this.browser.JavascriptObjectRepository.Register("ttInterviewStepCustomObject", this.TTInterviewStepCustomObj);
        }

        /// <summary>
        /// This event is called upon succesful injection of the object in the web code.
        /// We call the Javascript method from the ui if the browser is page is already loaded.
        /// Else the Javascript method to initialize the page is called from the ON Load event of the page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onJSObjectInjected(object sender, CefSharp.Event.JavascriptBindingCompleteEventArgs e)
        {
            // The flag is set before SetJSSections so its check can pass when the control has
            // already loaded.
            this.isJSInjected = true;
            SetJSSections();
            browser.ExecuteScriptAsync("document.getElementById('_lang').setAttribute('value', 'en')");
            Log.Info(TAG, "Object " + e.ObjectName + " was bound successfully");
        }

        public void SetJSSections()
        {
            // Both flags must be true here, and executeJS still checks isBrowserInitialized, so
            // all three conditions are needed before any script runs.
            if (this.isBrowserLoaded && this.isJSInjected)
            { 
                this.SetInterviewHistoryMarkupHTML(this.historyMarkup);
                this.SetInterviewHeaderMarkupHTML(this.interviewHeader);
                this.SetStepMarkupHTML(this.stepMarkup);
            }
        }

        public void SetToolBar(IntPtr toolbarHandle)
        {
            // Each call wraps the native handle in a new host and replaces any earlier toolbar
            // window.
            Toolbar_host.Child = new HwndHostEx(toolbarHandle);
        }

        internal virtual void OnFormsModeCallbackEvent(FormsModeCallbackEventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a call on null.
            EventHandler<FormsModeCallbackEventArgs> handler = this.FormsModeCallback;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void SetForms(IntPtr formsHandle, bool isFormsMode)
        {
            // The forms window is replaced whatever the mode; the mode only decides which
            // container is shown.
            Forms_Host.Child = new HwndHostEx(formsHandle);
            
            if (isFormsMode)
            {
                // Exactly one of the two containers is visible; Hidden keeps each one's layout
                // space.
                this.cefPlaceHolder.Visibility = Visibility.Hidden;
                this.formsContainer.Visibility = Visibility.Visible;
            }
            else
            {
                this.cefPlaceHolder.Visibility = Visibility.Visible;
                this.formsContainer.Visibility = Visibility.Hidden;
            }
        }

        public void UpdateHTML(string htmlContent)
        {
            browser.LoadHtml(htmlContent);
        }

        public void ShowDevTools()
        {
            browser.ShowDevTools();
        }

        public void ExecuteJavascriptAsync(string methodName, params string[] parameters)
        {
            // For example, ("f", "a", "b'c") gives f('a','b\'c'), and with no parameters the
            // result is f().
            string script = methodName + "(";
            bool isFirst = true;
            foreach (string parameter in parameters)
            {
                if (!isFirst)
                    script += ",";
                isFirst = false;
                script += "\'" + this.EscapeJsonSpecialCharacters(parameter) + "\'";
            }
            script += ")";
            browser.ExecuteScriptAsync(script);
        }

        public void SetInterviewHeaderMarkupHTML(string htmlContent)
        {
            this.interviewHeader = htmlContent;
            executeJS("setInterviewHeaderMarkUp",htmlContent);
        }

        private void executeJS(string methodName, string param)
        {
            // When the browser is not initialized the call is dropped; the caller has already
            // cached the value.
            if (this.isBrowserInitialized)
            {
                // Rewrites page links, so href="javascript:action(x)" becomes href=""
                // onclick="sendResponse(event,x)", and the click passes the event as the first
                // argument.
                param = param.Replace("href=\"javascript:action(", "href=\"\" onclick=\"sendResponse(event,");
                // Escaping runs after the rewrite, so the whole text is safe to place inside the
                // single-quoted argument below.
                param = this.EscapeJsonSpecialCharacters(param);
                browser.ExecuteScriptAsync(methodName+"('" + param + "')");
            }
        }

        public void SetStepMarkupHTML(string htmlContent)
        {
            this.stepMarkup = htmlContent;
            executeJS("setStepMarkup", htmlContent);
        }

        public void SetInterviewHistoryMarkupHTML(string htmlContent)
        {
            this.historyMarkup = htmlContent;
            executeJS("setInterviewHistoryMarkup", htmlContent);
        }

        private string EscapeJsonSpecialCharacters(string script)
        {
            // Backslashes are doubled first so those added for quotes are not doubled again; line
            // breaks and tabs are removed rather than escaped, so the string stays on one line.
            // For example, a\b'c plus a newline plus d becomes a\\b\'cd.
            return script.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty);
        }

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // With disposing false nothing is released; the object is only marked as disposed.
                if (disposing)
                {
                    // Only this control's browser goes: the engine is process-wide and serves the
                    // other browsers until the application shuts it down.
                    browser.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
