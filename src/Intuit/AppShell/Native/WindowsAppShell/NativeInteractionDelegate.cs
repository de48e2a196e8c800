using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.AppShell.Native.ResponseModel;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.AppShell.Native.WindowsAppShell
{
    /// <summary>
    /// What a dialog answers to its hosted page: the get-data delegate, the actions by name and the
    /// metrics. Logs under the tag of the dialog that owns it.
    /// </summary>
    public class NativeInteractionDelegate
    {
        #region Fields

        private readonly string tag;
        private Func<SandBoxResponse, string> getDataDelegate;
        private Dictionary<string, Action<Dictionary<string, object>>> doActionDelegates;

        #endregion

        #region Constructor

        public NativeInteractionDelegate(string tag)
        {
            this.tag = tag;
        }

        #endregion

        #region Methods

        public void SetGetDataDelegate(Func<SandBoxResponse, string> getData)
        {
            getDataDelegate = getData;
        }

        /// <summary>
        /// The actions by the names the page sends.
        /// </summary>
        public void SetDoActionDelegates(Dictionary<string, Action<Dictionary<string, object>>> doActions)
        {
            doActionDelegates = doActions;
        }

        /// <summary>
        /// The get-data delegate's answer to the request; null when none is set.
        /// </summary>
        public string GetData(SandBoxResponse request)
        {
            if (getDataDelegate == null)
            {
                Log.Error(tag, "No get-data delegate for the page's data request");
                return null;
            }
            return getDataDelegate(request);
        }

        /// <summary>
        /// Runs the action registered under the name; false when there is none.
        /// </summary>
        public bool DoAction(string action, Dictionary<string, object> payload)
        {
            Action<Dictionary<string, object>> doAction = null;
            if (action == null || doActionDelegates == null || !doActionDelegates.TryGetValue(action, out doAction))
            {
                Log.Error(tag, "No action registered for " + action);
                return false;
            }
            Log.Info(tag, "Page action " + action);
            doAction(payload);
            return true;
        }

        /// <summary>
        /// Records the metrics the page reports, such as a purchase confirmation, in the log.
        /// </summary>
        public void SendMetricsDelegate(Dictionary<string, string> metrics)
        {
            Log.Info(tag, "Metrics: " + string.Join(", ", metrics.Select(m => m.Key + "=" + m.Value)));
        }

        #endregion
    }
}
