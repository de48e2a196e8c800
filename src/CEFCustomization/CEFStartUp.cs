using CefSharp;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer;

namespace Intuit.Dalvevik.Ttd.Views.CEFCustomization
{
    /// <summary>
    /// Starts the embedded browser engine for the browser controls and gives them the common
    /// context menu. <see cref="InitSettings"/> needs no WPF types.
    /// </summary>
    public class CEFStartUp
    {
        #region Fields

        /// <summary>
        /// Logging tag
        /// </summary>
        private static readonly string TAG = typeof(CEFStartUp).ToString();

        /// <summary>
        /// The single instance
        /// </summary>
        private static readonly CEFStartUp instance = new CEFStartUp();

        /// <summary>
        /// Guards the engine start
        /// </summary>
        private readonly object sync = new object();

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static CEFStartUp GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Initialises the engine unless it already runs, with the resource scheme served by
        /// <see cref="EmbeddedResourceSchemeHandlerFactory"/> (the pages embedded in this assembly).
        /// </summary>
        public void InitSettings()
        {
            lock (sync)
            {
                if (Cef.IsInitialized)
                {
                    return;
                }

                var settings = new CefSettings();
                settings.RegisterScheme(new CefCustomScheme
                {
                    SchemeName = EmbeddedResourceSchemeHandlerFactory.SchemeName,
                    SchemeHandlerFactory = new EmbeddedResourceSchemeHandlerFactory()
                });
                Cef.Initialize(settings);
                Log.Info(TAG, "The CEF engine has been initialised", null);
            }
        }

        /// <summary>
        /// Gives <paramref name="browser"/> the common context menu, which is none: the control
        /// empties every menu it handles.
        /// </summary>
        /// <param name="browser">The browser control.</param>
        public void SetCommonContextMenu(CefWebControl browser)
        {
            browser.MenuHandler = browser;
        }

        #endregion
    }
}
