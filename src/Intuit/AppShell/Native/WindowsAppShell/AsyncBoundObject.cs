using System.Collections.Generic;
using Intuit.AppShell.Native.ResponseModel;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.AppShell.Native.WindowsAppShell
{
    /// <summary>
    /// The object a dialog binds for its page as "EmbeddedShell". The page calls these methods by
    /// their names as written, with JSON text, and gets promises of their results; each call is
    /// handed to the dialog's NativeInteractionDelegate.
    /// </summary>
    public class AsyncBoundObject
    {
        #region Fields

        /// <summary>
        /// To track the instance of the class across logs.
        /// </summary>
        private static readonly string TAG = typeof(AsyncBoundObject).ToString();

        private readonly NativeInteractionDelegate interactionDelegate;

        #endregion

        #region Constructor

        public AsyncBoundObject(NativeInteractionDelegate interactionDelegate)
        {
            this.interactionDelegate = interactionDelegate;
        }

        #endregion

        #region Methods called by the page

        /// <summary>
        /// request: {"payload": {"dataList": ["field", ...]}}. Answers the dialog's data as JSON
        /// text; null when the request is not JSON.
        /// </summary>
        public string getData(string request)
        {
            try
            {
                JToken payload = JObject.Parse(request)["payload"];
                return interactionDelegate.GetData(new SandBoxResponse { payload = payload == null ? null : payload.ToObject<Data>() });
            }
            catch (JsonException ex)
            {
                Log.Error(TAG, "getData request is not JSON: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Runs the dialog's action of that name with the payload, a JSON object or empty; false when
        /// the dialog has no such action or the payload is not JSON.
        /// </summary>
        public bool doAction(string action, string payload)
        {
            try
            {
                Dictionary<string, object> data = string.IsNullOrWhiteSpace(payload) ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(payload);
                return interactionDelegate.DoAction(action, data);
            }
            catch (JsonException ex)
            {
                Log.Error(TAG, "doAction " + action + " payload is not JSON: " + ex.Message);
            }
            return false;
        }

        #endregion
    }
}
