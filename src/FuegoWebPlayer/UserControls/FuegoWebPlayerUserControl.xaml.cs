using System;
using System.Linq;
using System.Windows.Controls;
using CefSharp;
using Intuit.Dalvevik.Ttd.Lib.CEFSharp;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.CEFCustomization;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using Newtonsoft.Json;
using EventManager = Intuit.Dalvevik.Ttd.Views.EventManagerBase.EventManager;

namespace Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer.UserControls
{
    /// <summary>
    /// The web player: the player page from the resource scheme in the embedded browser, with the
    /// page bridge bound. A topic flow set before the page has loaded starts once it reports loaded.
    /// </summary>
    public partial class FuegoWebPlayerUserControl : UserControl, IWebPlayer, IFuegoWebPlayer, IDisposable
    {
        private static readonly string TAG = typeof(FuegoWebPlayerUserControl).ToString();
        private const string PlayerPageUrl = "resource://assets/player/player.html";
        private const string BridgeObjectName = "cefCustomObject";
        private readonly CefWebControl browser;
        private readonly CefCustomObject customObject;
        private IAppAutomationHelper automationHelper;
        private bool pageLoaded;
        private string pendingTopicFlow;

        public FuegoWebPlayerUserControl()
        {
            InitializeComponent();
            CEFStartUp.GetInstance().InitSettings();
            browser = new CefWebControl(PlayerPageUrl);
            CEFStartUp.GetInstance().SetCommonContextMenu(browser);
            customObject = new CefCustomObject(this);
            browser.JavascriptObjectRepository.Register(BridgeObjectName, customObject, true);
            browser.LoadError += OnLoadError;
            EventManager.EventMediator.Subscribe(Mediator.Events.FuegoPlayer.FuegoPlayerLoaded, PlayerLoadedHandler);
            BrowserHost.Content = browser;
        }

        /// <summary>
        /// Setting the topic flow definition starts that topic in the page.
        /// </summary>
        public string TopicFlowJson
        {
            set
            {
                StartTopicFlow(value);
            }
        }

        public void StartTopicFlow(string topicFlowDefinition)
        {
            if (pageLoaded)
            {
                ExecuteJavascriptAsync("startTopicFlow", topicFlowDefinition);
            }
            else
            {
                pendingTopicFlow = topicFlowDefinition;
            }
        }

        public void ExecuteJavascriptAsync(string methodName, params string[] parameters)
        {
            browser.ExecuteScriptAsync(methodName + "(" + string.Join(",", parameters.Select(p => JsonConvert.ToString(p))) + ");");
        }

        public void ShowDevTools()
        {
            browser.ShowDevTools();
        }

        /// <summary>
        /// Remembers the automation helper that the controller starts and stops around each web step.
        /// </summary>
        public void EnableForAutomation(IAppAutomationHelper helper)
        {
            automationHelper = helper;
            Log.Info(TAG, "Web player enabled for automation");
        }

        private void PlayerLoadedHandler(object sender, EventArgs e)
        {
            if (sender != customObject)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                pageLoaded = true;
                if (pendingTopicFlow != null)
                {
                    StartTopicFlow(pendingTopicFlow);
                    pendingTopicFlow = null;
                }
            }));
        }

        /// <summary>
        /// The player page failed to load: the flow goes to its error screen.
        /// </summary>
        private void OnLoadError(object sender, LoadErrorEventArgs e)
        {
            Log.Error(TAG, "Player page failed to load: " + e.ErrorText);
            EventManager.EventMediator.Publish(Mediator.Events.Navigate.NavigateError, this, EventArgs.Empty);
        }

        public void Dispose()
        {
            browser.LoadError -= OnLoadError;
            EventManager.EventMediator.Unsubscribe(Mediator.Events.FuegoPlayer.FuegoPlayerLoaded, PlayerLoadedHandler);
            automationHelper = null;
            browser.Dispose();
        }
    }
}
