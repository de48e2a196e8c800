/*
 * Hosts the product activation web page in an embedded Chromium browser inside a dialog and
 * connects that page to native code. The URL constructor builds the page address and a view model,
 * then creates the browser with its address bound to the view model's URI. It registers data and
 * action handlers on a NativeInteractionDelegate, which reaches the page as the "EmbeddedShell"
 * object after each frame load. Page actions, looked up by name, re-check activation or close the
 * window, and the dialog result is the view model's activation state. Network load errors mark the
 * view model as disconnected, and Dispose detaches and disposes the browser.
 */
using Intuit.AppShell.Native.ResponseModel;
using Intuit.AppShell.Native.WindowsAppShell;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.CEFCustomization;
using Intuit.Dalvevik.Ttd.Views.ECommerce;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel;
using CefSharp;
using CefSharp.Event;
using CefSharp.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls
{
    /// <summary>
    /// Interaction logic for ActivationUserControl.xaml
    /// </summary>
    public partial class ActivationUserControl : IDisposable
    {
        #region Constants

        /// <summary>
        /// To track the instance of the class across logs.
        /// </summary>
        private static readonly string TAG = typeof(ActivationUserControl).ToString();

        /// <summary>
        /// Action names the page sends; they are the keys of doActionDelegates, so they must match
        /// what the page sends exactly.
        /// </summary>
        private const string DO_ACTION_CLOSE_WINDOW = "CLOSE_WINDOW";
        private const string DO_ACTION_PRODUCT_ACTIVATION_SUCCESS = "PRODUCT_ACTIVATION_SUCCESS";
        private const string DO_ACTION_PRODUCT_ACTIVATION_FAILURE = "PRODUCT_ACTIVATION_FAILURE";

        #endregion

        #region Private members
        private CefWebControl cefWebControl;

        private NativeInteractionDelegate myNativeInteractionDelegate;

        /// <summary>
        /// Built in InitializeCefWebControl and handed to myNativeInteractionDelegate, which calls
        /// the matching handler when the page invokes an action by name.
        /// </summary>
        private Dictionary<string, Action<Dictionary<string, object>>> doActionDelegates;

        private ActivationViewModel myViewModel;
        #endregion

        #region Delegates

        /// <summary>
        /// Serves the page's data requests through the delegate. A null response or a missing or
        /// empty data list gives an empty string. Any exception, including an InvalidCastException
        /// when the payload is not Data, is logged and gives null.
        /// </summary>
        public string GetDataDelegates(SandBoxResponse response)
        {
            try
            {
                if (response == null)
                {
                    return string.Empty;
                }

                Data responseData = (Data)response.payload;

                if (responseData == null || responseData.dataList == null || !responseData.dataList.Any())
                {
                    return string.Empty;
                }

                return myViewModel.ActivationGetData(responseData.dataList);
            }
            catch (Exception e)
            {
                Log.Error(TAG, "Error on get Datadata delegates of Activation View.\n" + e);
            }

            return null;
        }
        #endregion

        #region DoAction functios
        public void DoActionActivationSuccess(Dictionary<string, object> payloadData)
        {
            try
            {
                // The view model checks entitled activation details, and ProductActivated is then
                // read. When the product is still not activated, host connections are probed and
                // one of two messages is logged, depending on IsHostNameResolved.
                if (myViewModel != null)
                {
                    myViewModel.CheckEntitledProductActivationsDetails(false);
                }
                if (!myViewModel.ProductActivated)
                {
                    myViewModel.VerifyHostConnections();
                    if(myViewModel.IsHostNameResolved)
                    {
                        Log.Error(TAG, "Unable to validate product activation details with your computer.");
                    }
                    else
                    {
                        Log.Error(TAG, "The name resolver service could not resolve the host name.");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(TAG, "Error on activation success of Activation View.\n" + e);
            }
        }

        public void DoActionActivationFailure(Dictionary<string, object> payloadData)
        {
        }

        public void DoActionCloseWindow(Dictionary<string, object> payloadData)
        {
            // Window access has to run on the UI thread, and this handler can be reached from the
            // page's bound object as well as from CloseAction.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (myViewModel != null)
                {
                    Window window = Window.GetWindow(this);
                    if (window != null)
                    {
                        // The caller that showed the dialog gets true only when the view model
                        // reports the product as activated.
                        window.DialogResult = myViewModel.ProductActivated;
                        window.Close();
                    }
                }
            }));
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Builds only the XAML part, with no view model or browser, so the placeholder stays
        /// empty.
        /// </summary>
        public ActivationUserControl()
        {
            InitializeComponent();
        }

        public ActivationUserControl(string url) : this()
        {
            // The page is told it is embedded and gets the locale with underscores turned into
            // hyphens, so "en_US" is sent as "locale=en-US". The shared static field keeps the URL
            // as passed, without this query.
            string activationUrl = url + "?_embeddedShell=true&locale=" + ProductActivation.GetLocale().Replace('_', '-');
            ProductActivation.activationWidgetURL = url;

            myViewModel = new ActivationViewModel(activationUrl);
            InitializeCefWebControl(myViewModel);

            // When the view model asks to close, this goes through the same path as the page's
            // CLOSE_WINDOW action.
            myViewModel.CloseAction += () =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    DoActionCloseWindow(null);
                }));
            };
        }
        #endregion

        #region CEF
        private void InitializeCefWebControl(ActivationViewModel viewModel)
        {
            // CEF settings are set up before the browser instance is created, and the browser gets
            // a fixed 705 by 535 size.
            CEFStartUp.GetInstance().InitSettings();
            this.cefWebControl = new CefWebControl
            {
                Width = 705,
                Height = 535
            };

            // The one-way binding makes each change to the view model's URI navigate the browser,
            // and the browser never writes back to the view model.
            var binding = new System.Windows.Data.Binding
            {
                Source = viewModel,
                Path = new PropertyPath(nameof(ActivationViewModel.URI)),
                Mode = System.Windows.Data.BindingMode.OneWay,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            };

            System.Windows.Data.BindingOperations.SetBinding(this.cefWebControl, ChromiumWebBrowser.AddressProperty, binding);

            this.cefPlaceHolder.Content = this.cefWebControl;

            // Gives the XAML bindings the same view model that drives the browser address.
            this.DataContext = this.myViewModel;

            myNativeInteractionDelegate = new NativeInteractionDelegate(TAG);
            myNativeInteractionDelegate.SetGetDataDelegate(GetDataDelegates);

            // Dictionary.Add throws on a duplicate key, so each action name may be registered only
            // once.
            doActionDelegates = new Dictionary<string, Action<Dictionary<string, object>>>();
            doActionDelegates.Add(DO_ACTION_PRODUCT_ACTIVATION_SUCCESS, DoActionActivationSuccess);
            doActionDelegates.Add(DO_ACTION_PRODUCT_ACTIVATION_FAILURE, DoActionActivationFailure);
            doActionDelegates.Add(DO_ACTION_CLOSE_WINDOW, DoActionCloseWindow);
            myNativeInteractionDelegate.SetDoActionDelegates(doActionDelegates);

            cefWebControl.LoadError += OnLoadError;
            cefWebControl.FrameLoadEnd += OnFrameLoadEnd;
            // ResolveObject fires when the page calls CefSharp.BindObjectAsync, which
            // OnFrameLoadEnd triggers.
            cefWebControl.JavascriptObjectRepository.ResolveObject += this.OnResolveObject;
        }

        /// <summary>
        /// Removes the three handlers added in InitializeCefWebControl. Errors are logged instead
        /// of thrown, so Dispose goes on to dispose the browser.
        /// </summary>
        private void UnregisterWebBrowserEvents(CefWebControl cefWebControl)
        {
            try
            {
                if (cefWebControl == null)
                {
                    return;
                }

                cefWebControl.FrameLoadEnd -= OnFrameLoadEnd;
                cefWebControl.LoadError -= OnLoadError;

                if (cefWebControl.JavascriptObjectRepository != null)
                {
                    cefWebControl.JavascriptObjectRepository.ResolveObject -= this.OnResolveObject;
                }
            }
            catch (Exception e)
            {
                Log.Error(TAG, "Error on unregister WebControl events of Activation View" + e);
            }
        }

        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            try
            {
                // Runs on every frame load, so each newly loaded page asks for the EmbeddedShell
                // binding and OnResolveObject registers it.
                e.Frame.ExecuteJavaScriptAsync("CefSharp.BindObjectAsync(\"EmbeddedShell\")", "about:blank", 1);
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on OnFrameLoadEnd of Activation View" + ex);
            }
        }

        private void OnLoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                // An aborted load is ignored and does not mark the view model as disconnected.
                if (e.ErrorCode == CefErrorCode.Aborted) return;
                // Only these connectivity-related codes set IsConnected to false. Any other load
                // error is ignored here.
                if (e.ErrorCode == CefErrorCode.NetworkIoSuspended ||    //-331
                    e.ErrorCode == CefErrorCode.NameNotResolved ||       //-105
                    e.ErrorCode == CefErrorCode.NameResolutionFailed ||  //-137
                    e.ErrorCode == CefErrorCode.NetworkChanged ||        //-21
                    e.ErrorCode == CefErrorCode.ProxyConnectionFailed || //-130
                    e.ErrorCode == CefErrorCode.ConnectionClosed ||      //-100
                    e.ErrorCode == CefErrorCode.TimedOut ||              //-7
                    e.ErrorCode == CefErrorCode.ConnectionReset ||       //-101
                    e.ErrorCode == CefErrorCode.ConnectionTimedOut ||    //-118
                    e.ErrorCode == CefErrorCode.NetworkAccessDenied ||   //-138
                    e.ErrorCode == CefErrorCode.TunnelConnectionFailed ||//-111
                    e.ErrorCode == CefErrorCode.InternetDisconnected ||  //-106
                    e.ErrorCode == CefErrorCode.EmptyResponse)           //-324
                {
                    if (myViewModel == null)
                    {
                        return;
                    }

                    // The view model property is set on the UI thread, because this event can be
                    // raised on a CEF thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        myViewModel.IsConnected = false;
                    }));
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on LoadError of Activation View" + ex);
            }
        }

        private void OnResolveObject(object sender, JavascriptBindingEventArgs e)
        {
            var repo = e.ObjectRepository;
            if (e.ObjectName == "EmbeddedShell")
            {
                // Registered as an async bound object with camel-casing turned off, so the page
                // calls the delegate's members by their .NET names.
                repo.Register("EmbeddedShell", new AsyncBoundObject(myNativeInteractionDelegate), true,
                    new BindingOptions { CamelCaseJavascriptNames = false });
            }
        }

        #endregion

        #region Dispose function
        /// <summary>
        /// Set once, so later Dispose calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// To Dispose the object
        /// </summary>
        /// <param name="disposing">Disposing resources</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The flag is set before cleanup starts, so a re-entrant call during cleanup does
                // nothing.
                disposedValue = true;

                if (disposing)
                {
                    // A control built with the parameterless constructor has no browser. Its null
                    // content makes the unregister return early and leaves nothing to dispose.
                    UnregisterWebBrowserEvents((CefWebControl)cefPlaceHolder.Content);
                    ((CefWebControl)cefPlaceHolder.Content)?.Dispose();
                }
            }
        }


        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
