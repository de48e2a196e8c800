/*
 * Runs startup, navigation and shutdown for a WPF shell that hosts interview screens. The
 * constructor initializes the services container, subscribes handlers on the event and command
 * mediators, records environment data, initializes the progress manager and, if configuration
 * enables it, creates a CefSharp automation helper. Init must then be called to parse the command
 * line, start analytics, show the main window, place the interview view and make the first forward
 * navigation. Navigation events are queued onto the application dispatcher and resolved by the
 * interview flow handler into either a reused web player control or a native user control created
 * by reflection. Exit codes published through the mediator become the process exit code and can be
 * sent as a window message to the launching application.
 */
using Analytics = Intuit.Dalvevik.Ttd.Platform.Services.Interfaces;
using EventManager = Intuit.Dalvevik.Ttd.Views.EventManagerBase.EventManager;
using Intuit.Dalvevik.Ttd.Archery.Handlers;
using Intuit.Dalvevik.Ttd.Interop;
using Intuit.Dalvevik.Ttd.Lib.CEFSharp;
using Intuit.Dalvevik.Ttd.Platform.Services.Container;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Intuit.Dalvevik.Ttd.Views.ArgumentParser;
using Intuit.Dalvevik.Ttd.Views.Context;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer.UserControls;
using Intuit.Dalvevik.Ttd.Views.Native.AppShell;
using Intuit.Dalvevik.Ttd.Views.Native.InterviewContainer.UserControls;
using Intuit.Dalvevik.Ttd.Views.Native.InterviewContainer.ViewModel;
using Intuit.Dalvevik.Ttd.Models;
using Intuit.Dalvevik.Ttd.Models.Analytics;
using Intuit.Dalvevik.Ttd.Models.Navigation;
using Autofac;
using CefSharp;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Diagnostics = System.Diagnostics;
using Intuit.Dalvevik.Ttd.Views.NativeUtils.ProgressDailog;

namespace Intuit.Dalvevik.Ttd.Views.Controllers
{
    /// <summary>
    /// Holds the UI references (application, main window, player, interview shell) that Init and
    /// Navigate fill in; the constructor leaves app unset, so Init must run before any navigation
    /// event is handled, because the handlers dereference app.
    /// </summary>
    public class ApplicationController : IDisposable
    {
        private static readonly string TAG = typeof(ApplicationController).ToString();
        /// <summary>
        /// Configuration key for the automation switch; a missing or unparsable value leaves
        /// automation off, since the default is "false" and a failed bool.TryParse yields false.
        /// </summary>
        private static readonly string IsCEFSharpAutomationEnabledConfigKey = "Intuit.Dalvevik.Ttd.Views.Native.Tools.IsCEFSharpAutomationEnabled";
        /// <summary>
        /// Configuration keys for the address and port passed to AppAutomationHelper; a port value
        /// that does not parse as an int becomes 0.
        /// </summary>
        private static readonly string CEFSharpAutomationMonitoringIPAddress = "Intuit.Dalvevik.Ttd.Views.Native.Tools.CEFSharpAutomationMonitoring.IPAddress";
        private static readonly string CEFSharpAutomationMonitoringPortNumber = "Intuit.Dalvevik.Ttd.Views.Native.Tools.CEFSharpAutomationMonitoring.PortNumber";
        internal static class NativeMethods
        {
            /// <summary>
            /// Win32 SendMessage, which blocks until the target window procedure has handled the
            /// message; used to hand the exit code to the source application's main window.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
            internal static extern IntPtr SendMessage(IntPtr hwnd, uint Msg, IntPtr wParam, IntPtr lParam);
        }

        private Application app;
        /// <summary>
        /// Singletons captured at construction; appContext supplies the meta configuration given to
        /// the services container.
        /// </summary>
        private ApplicationContext appContext = ApplicationContext.Instance;
        private InterviewFlowHandler _iHandler = InterviewFlowHandler.Instance;
        private AppShellWindow mainWindow;
        /// <summary>
        /// Created on the first Fuego navigation and reused for every later Fuego topic; released
        /// and set to null in Dispose.
        /// </summary>
        private FuegoWebPlayerUserControl player;
        private InterviewViewUserControl interviewShell;
        /// <summary>
        /// Msg value for SendMessage; the receiving application has to recognise this same message
        /// id.
        /// </summary>
        private const int RegistrationMessage = 2040;
        /// <summary>
        /// Null unless automation is enabled in configuration; every use is guarded by a null
        /// check.
        /// </summary>
        private IAppAutomationHelper cefSharpAutomationhelper;

        public ApplicationController()
        {
            Log.Info(TAG, "ApplicationController constructor");
            // Services are initialized first so later steps, and Init's analytics lookup, can
            // resolve from ServicesContainer.
            InitializeServices();
            // Subscriptions start here, before Init sets app; an event published before Init
            // reaches handlers that use app while it is still null.
            EventManager.CommandMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Commands.ShutdownApplication", ShutdownApplicationHandler);
            EventManager.EventMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.Navigate.NavigateAction", NavigationActionHandler);
            EventManager.EventMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.Navigate.NavigateBack", NavigateBackHandler);
            EventManager.EventMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.Navigate.NavigateError", NavigateErrorHandler);
            EventManager.EventMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.ExitCode", SetExitCodeHandler);

            EnvironmentDataSetup();
            ProgressManager.Instance.Initialize();

            InitCEFSharpAutomationMonitoring();
        }

        public void Init(object sender, string arg)
        {
            app = Application.Current;
            // Arguments are separated on single spaces, so quoted values containing spaces are
            // split and repeated spaces give empty entries.
            string[] args = arg.Split(' ');

            Log.Info(TAG, "Application Launch - " + Environment.CurrentDirectory);
            // Publishes a default exit code with SendMessage false; SetExitCodeHandler, subscribed
            // in the constructor, sets Environment.ExitCode without notifying the source
            // application, and later publishes can overwrite it.
            EventManager.EventMediator.Publish("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.ExitCode", this, new ExitCodeEventArgs(AppConstants.ExitCode.ShutdownApplication, false));

            Log.Info(TAG, "Parsing arguments");
            CommandLineArgumentParser.GetInstance().Parse(args);

            //start analytics
            Analytics.IAnalytics analytics = ServicesContainer.Ioc.Resolve<Analytics.IAnalytics>();
            analytics.StartEventTracking();
            
            //track metrics
            ApplicationMetrics.Application_Launched.SendMetrics();

            //main window setup
            mainWindow = new AppShellWindow();
            // WPF makes the first window created on the application thread the
            // Application.MainWindow, and SetupInterviewView reads this view model through
            // app.MainWindow, so the DataContext must be set before that call.
            var viewModel = new AppShellViewModel();
            mainWindow.DataContext = viewModel;
            mainWindow.Show();
            mainWindow.Loaded += MainWindow_Loaded;

            // Order matters: the interview shell must exist before Navigate assigns PlayerContent,
            // and the flow must be started before Navigate checks IsInitialized.
            SetupInterviewView();
            InitNavigation();

            try
            {
                Navigate(FlowAction.Next);
            }
            catch (InvalidOperationException e)
            {
                // Only InvalidOperationException, which Navigate throws for an uninitialized flow
                // or an unusable native type, is logged as fatal here before rethrowing.
                Log.Fatal(TAG, e.Message, e);
                throw;
            }

            Log.Info(TAG, "Application startup completed");
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void InitCEFSharpAutomationMonitoring() 
        {
            bool isCEFSharpAutomationEnabled = false;
            // The result of TryParse is ignored; the out value is false whenever parsing fails.
            bool.TryParse(ConfigurationUtil.GetString(IsCEFSharpAutomationEnabledConfigKey, "false", "GetValue"), out isCEFSharpAutomationEnabled);

            //cefsharp automation helper
            if (isCEFSharpAutomationEnabled)
            {
                string ipAddress = ConfigurationUtil.GetString(CEFSharpAutomationMonitoringIPAddress, "", "GetValue");
                int portNum;
                int.TryParse(ConfigurationUtil.GetString(CEFSharpAutomationMonitoringPortNumber, "", "GetValue"), out portNum);
                // The helper is built once here; Navigate stops it before each navigation and
                // starts it again only for Fuego screens.
                cefSharpAutomationhelper = new AppAutomationHelper(ipAddress, portNum);
            }
        }

        /// <summary>
        /// This method takes the exitcode in as a parameter and sends it to the original calling application
        /// as a Windows message.
        /// 
        /// If exactly one process with the source application's name is not found, no message is sent
        /// and the failure is logged.
        /// </summary>
        /// <param name="exitCode"></param>
        private void SendMessageToSourceApplication(AppConstants.ExitCode exitCode)
        {
            // The stored value is used as a process name, so it must match the executable name
            // without extension.
            string symbolicName = EnvironmentData.GetValue(EnvironmentData.SourceApplicationKey);

            //the source application is identified by its process name; the message is only sent when exactly one such process exists
            Process[] processes = Process.GetProcessesByName(symbolicName);

            if (processes.Length == 1)
            {
                // The exit code enum is converted to an int and sent as wParam, with lParam zero;
                // the returned value is logged and recorded in metrics.
                IntPtr ptrReturnValue = ApplicationController.NativeMethods.SendMessage(processes[0].MainWindowHandle, RegistrationMessage, new IntPtr(Convert.ToInt32(exitCode)), IntPtr.Zero);
                Log.Info(TAG, "ExitCode - " + exitCode.ToString() + " communicated to App - " + symbolicName + " having id as " + processes[0].Id + ", return value - " + ptrReturnValue);
                SendSourceApplicationNotifiedMetrics(true, ptrReturnValue);
            }
            else
            {
                Log.Error(TAG, "ExitCode - " + Environment.ExitCode + " cannot be communicated to App - " + symbolicName + " since no process was found with that name");
                // When no message is sent, IntPtr(1) is recorded as the return value in the
                // metrics.
                SendSourceApplicationNotifiedMetrics(false, new IntPtr(1));
            }
        }

        private void SendSourceApplicationNotifiedMetrics(bool sourceProcessFound, IntPtr returnValue)
        {
            ApplicationMetrics.SourceApplication_Notified.SendMetrics(sourceProcessFound, returnValue.ToString());
        }

        private void SendNavigationMetrics(FlowType flowType, FlowAction flowAction)
        {
            ApplicationMetrics.Application_Navigate.SendMetrics(flowType.ToString(), flowAction.ToString());
        }

        internal void SetupInterviewView()
        {
            // Requires app to be set and the main window's DataContext to be an AppShellViewModel;
            // each call replaces the region content with a new interview view.
            var viewModel = app.MainWindow.DataContext as AppShellViewModel;
            interviewShell = new InterviewViewUserControl();
            viewModel.RegionContent = interviewShell;
        }

        private void EnvironmentDataSetup()
        {
            // Stores the roaming application data folder path under the key "AppData" for other
            // components to read.
            EnvironmentData.SetValue("AppData", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
        }

        private void NavigateBackHandler(object sender, EventArgs e)
        {
            // BeginInvoke queues Navigate on the UI thread and returns at once, so publishers on
            // any thread can trigger navigation; exceptions from Navigate surface on the
            // dispatcher, not to the publisher.
            app.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NavigateDelegate(Navigate), FlowAction.Back);
        }

        private void NavigateErrorHandler(object sender, EventArgs e)
        {
            app.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NavigateDelegate(Navigate), FlowAction.Error);
        }

        private void SetExitCodeHandler(object sender, EventArgs e)
        {
            // Any other argument type throws back to the publisher instead of changing the exit
            // code.
            if (e is ExitCodeEventArgs)
            {
                ExitCodeEventArgs eventArgs = e as ExitCodeEventArgs;
                // The enum value becomes the process exit code, e.g. the default published in Init
                // takes effect even if nothing else publishes an exit code.
                Environment.ExitCode = (int)eventArgs.Code;
                Log.Info(TAG, "Exit code set to - " + eventArgs.Code);


                if (eventArgs.SendMessage)
                {
                    SendMessageToSourceApplication(eventArgs.Code);
                }
            }
            else
            {
                throw new Exception("ExitCode EventArgs must be of type ExitCodeEventArgs");
            }
        }

        private void NavigationActionHandler(object sender, EventArgs e)
        {
            // Only the NavigateAction carried by NavigateEventArgs is forwarded; other argument
            // types are logged and thrown back to the publisher.
            if (e is NavigateEventArgs)
            {
                var navigateEventArgs = e as NavigateEventArgs;
                app.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new NavigateDelegate(Navigate), navigateEventArgs.NavigateAction);
            }
            else
            {
                Log.Error(TAG, "Event Argument is not of type NavigateEventArgs, cannot navigate");
                throw new NotImplementedException("Event Argument is not of type NavigateEventArgs, cannot navigate");
            }
        }

        private object ShutdownApplicationHandler(object sender, EventArgs args)
        {
            // CefSharp is shut down only if it was initialized, then the controller is disposed;
            // null is returned as the command result.
            if (Cef.IsInitialized)
            {
                Cef.Shutdown();
            }
            Dispose();

            return null;
        }

        private void InitializeServices()
        {
            Log.Info(TAG, "ApplicationController InitializeServices");

            // The context is disposed when the using block ends, after
            // ServicesContainer.Initialize has returned.
            using (var sc = new Intuit.Dalvevik.Ttd.Interop.ServiceContext())
            {

                sc.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                Log.Info(TAG, "Service context base dir set: " + sc.BaseDirectory);

                sc.MetaConfigurationProperty = getApplicationContext().MetaConfigurationDetails;
                Log.Info(TAG, "Service context MetaConfigurationProperty set");

                Intuit.Dalvevik.Ttd.Platform.Services.Container.ServicesContainer.Initialize(sc);
                Log.Info(TAG, "ServicesContainer Initialized");

            }
        }

        public ApplicationContext getApplicationContext()
        {
            return appContext;
        }

        /// <summary>
        /// Starts the navigation flow of the interview flow handler, which from then on governs the navigation of the application.
        /// </summary>
        internal void InitNavigation()
        {
            Log.Info(TAG, "Navigation start");
            _iHandler.StartNavigationFlow();
        }

        /// <summary>
        ///  This method handles the navigation delegation between player and native.
        /// </summary>
        /// <param name="action"></param>
        internal delegate void NavigateDelegate(FlowAction action);
        /// <summary>
        /// Fetch moves the flow by the given action, then the flow type picks the control: a Fuego
        /// topic for the shared web player or a native UserControl named by assembly and type. On
        /// success the control becomes the interview view's PlayerContent and the handler is told;
        /// on a null control the failure is reported and navigation runs again with
        /// FlowAction.Error.
        /// </summary>
        internal void Navigate(FlowAction fAction)
        {
            UserControl playerUserControl = null;

            if (_iHandler.IsInitialized)
            {
                Log.Info(TAG, "Navigation Action - " + fAction);

                _iHandler.Fetch(fAction);
                FlowType flowType = _iHandler.GetFlowType();

                //track metrics for navigation
                SendNavigationMetrics(flowType, fAction);

                if (cefSharpAutomationhelper != null)
                {
                    cefSharpAutomationhelper.StopMonitoring();
                }

                switch (flowType)
                {
                    case FlowType.Fuego:
                        // When no topic details are present yet, FetchTopic loads them and they
                        // are read again.
                        JObject topic = _iHandler.GetTopicDetails();
                        if (topic == null)
                        {
                            _iHandler.FetchTopic();
                            topic = _iHandler.GetTopicDetails();
                        }
                        if (player == null)
                        {
                            player = new FuegoWebPlayerUserControl();
                            Log.Info(TAG, "Navigating to FlowType - Fuego");
                            if (cefSharpAutomationhelper != null)
                            {
                                player.EnableForAutomation(cefSharpAutomationhelper);
                            }
                        }
                        // The topic is handed to the player as JSON text; assigning it on each
                        // navigation lets the one player instance show successive topics.
                        player.TopicFlowJson = topic.ToString();
                        playerUserControl = player;
                        if (cefSharpAutomationhelper != null)
                        {
                            cefSharpAutomationhelper.StartMonitoring();
                        }

                        break;
                    case FlowType.Native:
                        string assembly = _iHandler.GetInfo("assembly");
                        string type = _iHandler.GetInfo("type");
                        string unknownAssemblyMessage = "Navigating to an unknown assembly - " + assembly + " and type - " + type;
                        ObjectHandle nativeScreen;

                        try
                        {
                            // Activator.CreateInstance(string, string) returns an ObjectHandle;
                            // only TypeLoadException is turned into InvalidOperationException
                            // here, which Init logs as fatal on the first navigation.
                            nativeScreen = Activator.CreateInstance(assembly, type);
                        }
                        catch (TypeLoadException e)
                        {
                            Log.Error(TAG, unknownAssemblyMessage, e);
                            throw new InvalidOperationException(unknownAssemblyMessage + e.Message);
                        }

                        // The created object must be a UserControl to be placed in the interview
                        // view; anything else is treated like an unknown type.
                        if (nativeScreen != null && nativeScreen.Unwrap() != null && nativeScreen.Unwrap() is UserControl)
                        {
                            Log.Info(TAG, "Navigating to FlowType - " + FlowType.Native + ", Assembly - " + assembly + " and Type - " + type);
                            playerUserControl = (UserControl)nativeScreen.Unwrap();
                        }
                        else
                        {
                            throw new InvalidOperationException(unknownAssemblyMessage);
                        }
                        break;
                    default:
                        // Flow types other than Fuego and Native stop navigation with a general
                        // exception.
                        throw new Exception("FlowType - not supported" + _iHandler.GetFlowType());
                }
            }
            else
            {
                throw new InvalidOperationException("Navigation uninitialized");
            }
            if (playerUserControl != null)
            {
                (this.interviewShell.DataContext as InterviewViewModel).PlayerContent = playerUserControl;
                // Success is reported only after the new control has been assigned to
                // PlayerContent.
                _iHandler.OnNavigationSuccess();
            }
            else
            {
                Log.Info(TAG, "Navigation Failure");
                _iHandler.OnNavigationFailure();
                Navigate(FlowAction.Error);
            }
        }

        ~ApplicationController()
        {
            // The finalizer skips managed cleanup but still destroys the services container
            // through Dispose(false).
            Dispose(false);
        }
        #region IDisposable Support
        /// <summary>
        /// Set after the first cleanup so repeat calls, such as an explicit Dispose after
        /// ShutdownApplicationHandler has run, do nothing.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Managed cleanup runs only from Dispose(): it stops automation, releases the
                // player, disposes the progress manager and removes every mediator subscription
                // made in the constructor.
                if (disposing)
                {
                    if (cefSharpAutomationhelper != null)
                    {
                        cefSharpAutomationhelper.StopMonitoring();
                    }
                    if (player != null)
                    {
                        player.Dispose();
                        player = null;
                    }
                    ProgressManager.Instance.Dispose();
                    EventManager.EventMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.Navigate.NavigateAction", NavigationActionHandler);
                    EventManager.EventMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.Navigate.NavigateBack", NavigateBackHandler);
                    EventManager.EventMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.Navigate.NavigateError", NavigateErrorHandler);
                    EventManager.EventMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.ExitCode", SetExitCodeHandler);

                    EventManager.CommandMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Commands.ShutdownApplication", ShutdownApplicationHandler);
                }

                // Outside the disposing branch, so the services container is destroyed from both
                // Dispose and the finalizer, but at most once.
                ServicesContainer.Destroy();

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
