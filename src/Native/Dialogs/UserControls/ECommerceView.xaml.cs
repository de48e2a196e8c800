/*
 * Hosts an embedded CefSharp browser that shows a purchase widget in a dialog and connects the
 * page's script to native purchase handling. A constructor builds the widget URL from the given
 * URL, the locale and the purchase item, hands it to an ECommerceViewModel whose URI is bound to
 * the browser address, and wires browser events. After each frame load the page is asked to bind
 * "EmbeddedShell", which is resolved to an AsyncBoundObject wrapping a NativeInteractionDelegate.
 * Data requests then go to GetDataDelegates, and named actions go to the do-action handlers, which
 * record the purchase result and later close the owning window with it. The static URL and
 * purchase type are shared by every instance, so the most recently constructed view sets them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using CefSharp;
using CefSharp.Event;
using Intuit.AppShell.Native.ResponseModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Intuit.Dalvevik.Ttd.Views.CEFCustomization;
using Intuit.Dalvevik.Ttd.Views.ECommerce;
using Intuit.AppShell.Native.WindowsAppShell;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel;

namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls
{
    /// <summary>
    /// Interaction logic for ECommerceView.xaml
    /// </summary>
    public partial class ECommerceView : System.Windows.Controls.UserControl, IDisposable
    {
        private static readonly string TAG = typeof(ECommerceView).ToString();
        /// <summary>
        /// Cef.IsInitialized is what ClearCefCookies checks, not this key.
        /// </summary>
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";
        public static string purchaseWidgetURL { get; internal set; }
        /// <summary>
        /// Set from the purchase item exactly as passed, so the case-sensitive comparisons with the
        /// PT_ constants only match lowercase input.
        /// </summary>
        public static string PurchaseType = string.Empty;
        public const string PT_Upgrade = "upgrade";
        public const string PT_AdditionalReturn = "additionalreturn";
        public const string PT_Assistandreview = "assistandreview";
        public const string PT_AuditDefence = "auditdefense";
        /// <summary>
        /// The browser's starting size and the dependency-property defaults; a holder of 1000 x 750
        /// yields these same values in OnCefPlaceHolderSizeChanged.
        /// </summary>
        private const double DEFAULT_CEF_CONTENT_WIDTH = 990;
        private const double DEFAULT_CEF_CONTENT_HEIGHT = 725;
        private const string DO_ACTION_PURCHASE_COMPLETE = "PURCHASE_COMPLETE";
        private const string DO_ACTION_ENTITLED_PRODUCT_DOWNLOAD = "ENTITLED_PRODUCT_DOWNLOAD";
        private const string DO_ACTION_CLOSE_WINDOW = "CLOSE_WINDOW";
        private const string REGISTER_JS_OBJECT_NAME = "interop";
        private const string GUEST_USER_ACCOUNT_PREFIX = "guest_";
        private ECommerceViewModel myViewModel;
        private NativeInteractionDelegate myNativeInteractionDelegate = null;
        /// <summary>
        /// Maps an action name sent by the page to its handler; filled in InitializeCefWebControl
        /// and handed to the native interaction delegate.
        /// </summary>
        private Dictionary<string, Action<Dictionary<string, object>>> doActionDelegates = null;
        /// <summary>
        /// Holds the last purchase payload as strings; doActionCloseWindow reads its
        /// purchaseSuccess entry to choose the dialog result, and null there means false.
        /// </summary>
        private Dictionary<string, string> purchaseOrderConfirmation = null;
        private const string PURCHASE_SUCCESS_KEY = "purchaseSuccess";

        /// <summary>
        /// ContentControlWidth dependency property
        /// </summary>
        public static readonly DependencyProperty ContentControlWidthProperty =
             DependencyProperty.Register("ContentControlWidth", typeof(double), typeof(ECommerceView),
              new PropertyMetadata(DEFAULT_CEF_CONTENT_WIDTH));

        /// <summary>
        /// ContentControlHeight dependency property
        /// </summary>
        public static readonly DependencyProperty ContentControlHeightProperty =
             DependencyProperty.Register("ContentControlHeight", typeof(double), typeof(ECommerceView),
              new PropertyMetadata(DEFAULT_CEF_CONTENT_HEIGHT));

        private CefWebControl cefWebControl = null;
        public DialogShell ParentWindow
        {
            get
            {
                // Window.GetWindow returns null until the control sits in a window, so the lookup
                // repeats until it succeeds and is then cached. A host window that is not a
                // DialogShell makes the cast throw.
                if (parentWindow == null)
                {
                    parentWindow = (DialogShell)Window.GetWindow(this);
                }

                return parentWindow;
            }

        }
        public string GetDataDelegates(SandBoxResponse response)
        {
            try
            {
                if (response == null)
                {
                    return string.Empty;
                }

                // A payload of another type throws here; the catch logs it and the method returns
                // null rather than an empty string.
                Data responsePayloadObj = (Data)response.payload;
                List<string> dataList = null;

                if (responsePayloadObj == null || ((dataList = responsePayloadObj.dataList) == null)
                    || !dataList.Any())
                {
                    return string.Empty;
                }

                // Only a non-empty list of keys reaches the view model; null or empty input
                // returns an empty string.
                return myViewModel.ECommerceGetData(responsePayloadObj.dataList);

            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on get Datadata delegates.\n" + ex, null);
            }

            return null;
        }

        public void doActionPurchaseComplete(Dictionary<string, object> payloadData)
        {

            try
            {
                if(payloadData == null)
                {
                    return;
                }

                // Every value is turned into a string; a null value throws and is logged by the
                // catch, leaving the metrics unsent.
                purchaseOrderConfirmation = payloadData.ToDictionary(pd => pd.Key, pd => pd.Value.ToString());
                myNativeInteractionDelegate.SendMetricsDelegate(purchaseOrderConfirmation);
                bool bPurchaseSuccess = false;
                if (payloadData != null)
                {
                    // A payload missing purchaseSuccess, or holding text other than "true" or
                    // "false" in any case, throws and is logged, so no license update happens.
                    bPurchaseSuccess = Boolean.Parse(payloadData[PURCHASE_SUCCESS_KEY].ToString());
                    // License activations are persisted only for a successful upgrade or
                    // additional-return purchase; assist-and-review and audit-defense purchases
                    // skip this step.
                    if ((PurchaseType.Equals(PT_Upgrade) || PurchaseType.Equals(PT_AdditionalReturn)) && bPurchaseSuccess)
                    {
                        if (ProductActivation.Instance.PersistEntitledProductActivations())
                        {
                            Log.Info(TAG, "License file updation is successful.");
                        }
                        else
                        {
                            Log.Error(TAG, "License file updation is unsuccessful");
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on purchase completion.\n" + ex, null);
            }
        }

        public void doActionCloseWindow(Dictionary<string, object> payloadData)
        {

            try
            {
                if (myViewModel != null)
                {
                    bool bPurchaseSuccess = false;
                    if (purchaseOrderConfirmation != null)
                    {
                        // The result comes from the earlier PURCHASE_COMPLETE or
                        // ENTITLED_PRODUCT_DOWNLOAD payload, not from the payload passed to this
                        // call, which is ignored.
                        bPurchaseSuccess = Boolean.Parse(purchaseOrderConfirmation[PURCHASE_SUCCESS_KEY].ToString());
                    }
                   // Closing the window and setting DialogResult must run on the window's
                   // dispatcher thread, and calls from the page's bound object may arrive on
                   // another thread.
                   this.Dispatcher.Invoke(new Action (()=> {
                        if (myViewModel != null)
                        {
                            Window wnd = Window.GetWindow(this);
                            if (wnd != null)
                            {
                                // In WPF, setting DialogResult on a window shown with ShowDialog
                                // also closes it; on a window not shown modally it throws, and the
                                // catch logs that.
                                wnd.DialogResult = bPurchaseSuccess;
                                wnd.Close();
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on closing the purchase widget.\n" + ex, null);
            }

            // Runs after the try block, so cookies are cleared even when closing the window
            // failed.
            ClearCefCookies();
        }

        private DialogShell parentWindow;
        private bool myAllowClose = true;
        private List<UIElement> listOfElementsToMask = new List<UIElement>();
        public ECommerceView()
        {
            InitializeComponent();
        }

        public ECommerceView(string url, string purchaseItem, string returnID) : this()
        {
            // Passes the return ID to the shared entitlement service singleton; the two-argument
            // constructor passes null here.
            Intuit.Dalvevik.Ttd.Views.ECommerce.EntitlementService.Instance.ReturnID = returnID;
            ECommerceView.purchaseWidgetURL = url;
            ConstructECommerce(purchaseItem);
        }
            
        public ECommerceView(string url, string purchaseItem) :this(url,purchaseItem,null)
        {            
        }
     
        /// <summary>
        /// Create ECommerceView
        /// </summary>
        /// <param name="purchaseItem"></param>
        private void ConstructECommerce(string purchaseItem)
        {
            PurchaseType = purchaseItem;
            // For example, a locale of "en_US" and an item of "Upgrade" give
            // "<url>?_embeddedShell=true&locale=en-US&flow=upgrade", while PurchaseType keeps
            // "Upgrade".
            string finalECommerceURLParams = purchaseWidgetURL + "?_embeddedShell=true&locale="
                                              + ProductActivation.GetLocale().Replace('_', '-') + "&flow=" + purchaseItem.ToLower();
            myViewModel = new ECommerceViewModel(finalECommerceURLParams);
            InitializeCefWebControl(myViewModel);

          // A close request from the view model takes the same route as the page's CLOSE_WINDOW
          // action, so the purchase result still decides the dialog result.
          myViewModel.CloseAction += new Action(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    doActionCloseWindow(null);
                }));
            });
        }

        private void InitializeCefWebControl(ECommerceViewModel viewModel)
        {
            // Runs before the CefWebControl is created, so any CEF settings are in place for the
            // first browser.
            CEFStartUp.GetInstance().InitSettings();

            cefWebControl = new CefWebControl()
            {
                Width = DEFAULT_CEF_CONTENT_WIDTH,
                Height = DEFAULT_CEF_CONTENT_HEIGHT
            };

            // Bind the view model URL with browser.
            // UI is automatically refreshed as URL changes in viewmodel happens.            
            Binding binding = new Binding
            {
                Source = viewModel,
                Path = new PropertyPath("URI"),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            // One-way binding: every URI change in the view model navigates the browser, and
            // nothing flows back.
            BindingOperations.SetBinding(cefWebControl, CefWebControl.AddressProperty, binding);

            cefPlaceHolder.Content = cefWebControl;
            this.DataContext = myViewModel;

            if (cefWebControl != null)
            {
                myNativeInteractionDelegate = new NativeInteractionDelegate(TAG);
                myNativeInteractionDelegate.SetGetDataDelegate(GetDataDelegates);
                doActionDelegates = new Dictionary<string, Action<Dictionary<string, object>>>();
                doActionDelegates.Add(DO_ACTION_PURCHASE_COMPLETE, this.doActionPurchaseComplete);
                // A product download is handled exactly like a completed purchase, recording the
                // result and possibly persisting activations.
                doActionDelegates.Add(DO_ACTION_ENTITLED_PRODUCT_DOWNLOAD, this.doActionPurchaseComplete);
                doActionDelegates.Add(DO_ACTION_CLOSE_WINDOW, this.doActionCloseWindow);
                myNativeInteractionDelegate.SetDoActionDelegates(doActionDelegates);
                cefWebControl.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(OnFrameLoadEnd);
                cefWebControl.LoadError += new EventHandler<LoadErrorEventArgs>(OnLoadError);
                cefWebControl.ShowProgress += new RoutedEventHandler(OnShowProgress);
                cefWebControl.CloseProgress += new RoutedEventHandler(OnCloseProgress);
                // Script objects are supplied on demand: when the page calls
                // CefSharp.BindObjectAsync, OnResolveObject registers the matching native object.
                cefWebControl.JavascriptObjectRepository.ResolveObject += new EventHandler<JavascriptBindingEventArgs>(OnResolveObject);
            }

            //registering the window closing for proper exit of the application.
            this.Loaded += new RoutedEventHandler(OnPurchaseViewLoaded);
        }

        private void OnPurchaseViewLoaded(object sender, RoutedEventArgs e)
        {
            if (ParentWindow != null)
            {
                // Subscribed on Loaded because ParentWindow can only be found once the control is
                // in a window.
                ParentWindow.Closing += new CancelEventHandler(OnParentWindowClosing);
                Log.Info(TAG, "ParentWindow is Initilized");
            }
        }

        private void OnParentWindowClosing(object sender, CancelEventArgs e)
        {
            // Closing the window by other means still clears the CEF cookies.
            doActionCloseWindow(null);
        }

        private void OnResolveObject(object sender, JavascriptBindingEventArgs e)
        {
            var repo = e.ObjectRepository;
            if (e.ObjectName == "EmbeddedShell")
            {
                // Only the name "EmbeddedShell" is served; other names get nothing. Async binding
                // makes its methods return promises in script, and turning off camel casing keeps
                // the .NET member names as they are.
                repo.Register("EmbeddedShell", new AsyncBoundObject(myNativeInteractionDelegate), isAsync: true, options: new BindingOptions { CamelCaseJavascriptNames = false });
            }
        }

        /// <summary>
        /// ContentControlWidth CLR wrapper
        /// </summary>
        public double ContentControlWidth
        {
            get
            {
                return (double)GetValue(ContentControlWidthProperty);
            }
            set
            {
                SetValue(ContentControlWidthProperty, value);
            }
        }

        /// <summary>
        /// ContentControlHeight CLR wrapper
        /// </summary>
        public double ContentControlHeight
        {
            get
            {
                return (double)GetValue(ContentControlHeightProperty);
            }
            set
            {
                SetValue(ContentControlHeightProperty, value);
            }
        }


        private void OnDocumentReady(CefWebControl browser)
        {
            try
            {
                // Only logs a null browser; a non-null browser leads to no action.
                if (browser == null)
                {
                    Log.Error(TAG, "OnDocumentReady - Browser is null...returning");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on document ready Interop JavaScript object.\n" + ex, null);
            }
        }

        /// <summary>
        /// Clean CEF cookies.
        /// </summary>
        private void ClearCefCookies()
        {
            try
            {
                if (Cef.IsInitialized)
                { 
                    Log.Info(TAG, "Cleaning cef cookies");
                    // Empty URL and cookie name make CefSharp delete the cookies of every host and
                    // domain, so the next purchase session starts with no login state.
                    Cef.GetGlobalCookieManager().DeleteCookies(string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on cleaning cef cookies" + ex, null);
            }
        }

        /// <summary>
        /// Unregister Web control events.
        /// </summary>
        /// <param name="cefWebControl"></param>
        private void UnregisterWebBrowserEvents(CefWebControl cefWebControl = null)
        {
            try
            {
                if (cefWebControl != null)
                {
                    // Each removal builds a new delegate over the same method and instance, which
                    // equals the one added, so the earlier subscription is removed.
                    cefWebControl.FrameLoadEnd -= new EventHandler<FrameLoadEndEventArgs>(OnFrameLoadEnd);
                    cefWebControl.ShowProgress -= new RoutedEventHandler(OnShowProgress);
                    cefWebControl.CloseProgress -= new RoutedEventHandler(OnCloseProgress);
                    if (cefWebControl.JavascriptObjectRepository != null)
                    {
                        cefWebControl.JavascriptObjectRepository.ResolveObject -= new EventHandler<JavascriptBindingEventArgs>(OnResolveObject);
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on unregister WebControl events" + ex, null);
            }

        }

        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            try
            {
                // Runs after every frame load, subframes included, asking that frame's page to
                // bind EmbeddedShell so the interop object exists after each navigation.
                e.Frame.ExecuteJavaScriptAsync(@"CefSharp.BindObjectAsync(""EmbeddedShell"")");
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on OnFrameLoadEnd of Activation View" + ex, null);
            }
        }

        /// <summary>
        /// On Browser Loading Complete.
        /// </summary>
        /// <param name="e"></param>
        private void OnCloseProgress(object sender, RoutedEventArgs e)
        {
            // Set back to true when the browser reports loading finished.
            this.myAllowClose = true;
        }

        /// <summary>
        /// On Browser Loading Started.
        /// </summary>
        /// <param name="e"></param>
        private void OnShowProgress(object sender, RoutedEventArgs e)
        {
            // Set to false while the browser reports loading in progress.
            this.myAllowClose = false;
        }

        private void OnLoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                Log.Info(TAG, "LoadError of ECommerce View");
                // Errors are logged only when the frame URL is known and a view model exists; in
                // other cases just the generic line above is written.
                if (e != null && e.Frame != null && !string.IsNullOrWhiteSpace(e.Frame.Url) && myViewModel != null)
                {
                    Log.Error(TAG, "Cef Error Code on load Url(" + e.Frame.Url + ") is " + e.ErrorCode.ToString());
                }


            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on LoadError of ECommerce View" + ex, null);
            }
        }
        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Marked disposed before cleanup, so a second call, or an exception during
                // cleanup, never repeats the unsubscribe and dispose.
                disposedValue = true;
                if (disposing)
                {
                    // Works on the control in the placeholder rather than the cefWebControl field;
                    // they are the same object once InitializeCefWebControl has run.
                    this.UnregisterWebBrowserEvents((CefWebControl)this.cefPlaceHolder.Content);
                    ((CefWebControl)this.cefPlaceHolder.Content)?.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        private void OnCefPlaceHolderSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (cefWebControl != null && e != null)
                {
                    // Leaves a margin of 10 horizontally and 25 vertically; for a holder of 1000 x
                    // 750 the browser becomes 990 x 725.
                    double dNewCWWidth = e.NewSize.Width - 10;
                    double dNewCWHeight = e.NewSize.Height - 25;
                    // A holder of 10 wide or less, or 25 high or less, leaves that dimension at
                    // its previous value instead of setting a zero or negative size.
                    if (dNewCWWidth > 0)
                    {
                        cefWebControl.Width = dNewCWWidth;
                        
                    }
                    if (dNewCWHeight > 0)
                    {
                        cefWebControl.Height = dNewCWHeight;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on CefHolder Size Changed of ECommerce View" + ex, null);
            }
        }
    }
}
