/*
 * Drives an interview's navigation through one shared InterviewFlowHandler that asks the
 * navigation service where to go and keeps its answer. Fetch records the requested action and step
 * count and resolves a NavigationState for it from a fixed entry, the per-action cache or the last
 * reply. It then sends feature, action and action string with a synchronous get and stores the
 * reply's Details in navData when the status is "200". GetInfo, GetFlowType and GetNavigationState
 * read navData, while FetchTopic and GetTopicDetails keep per-topic data in fuegoData.
 * OnNavigationSuccess reports the action and current state back with a put, then resets action and
 * step count, as OnNavigationFailure also does.
 */
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.ServiceBusWindows;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Intuit.Dalvevik.Ttd.Models.Navigation;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Archery.Handlers
{
    class InterviewFlowHandler
    {
        private static readonly string TAG = typeof(InterviewFlowHandler).ToString();
        private static readonly string STATUS_KEY = "Status";
        private static readonly string START_KEY = "start";
        private static readonly string BACK_KEY = "back";
        private static readonly string INFO_KEY = "info";
        private static readonly string TYPE_KEY = "type";
        private static readonly string UI_ACTION_KEY = "uiAction";
        private static readonly string CURRENT_STATE_KEY = "currentState";
        private static readonly string REQUESTED_FEATURE_KEY = "requestedFeature";
        private static readonly string REQUESTED_ACTION_KEY = "requestedAction";
        private static readonly string REQUESTED_TOPIC_KEY = "requestedTopic";
        private static readonly string TOPIC_NAME_KEY = "topicName";
        private static readonly string CONTENT_KEY = "Content";
        private static readonly string DETAILS_KEY = "Details";
        private static readonly string ACTION_KEY = "action";
        /// <summary>
        /// Created eagerly, and the constructor is private, so every caller of Instance shares this
        /// object and all its state.
        /// </summary>
        private static readonly InterviewFlowHandler instance = new InterviewFlowHandler();
        /// <summary>
        /// Holds the Details of the last successful navigation reply; until one arrives it is empty
        /// and the getters below return their defaults.
        /// </summary>
        private JObject navData = new JObject();
        /// <summary>
        /// Maps a topic name to the Details returned for that topic.
        /// </summary>
        private JObject fuegoData = new JObject();

        FlowAction Action { get; set; } = FlowAction.RESET;

        /// <summary>
        /// Per-action cache of navigation states; START and MOVE are seeded in Fetch, other actions
        /// are filled from navData's uiAction entries, and nothing here removes entries.
        /// </summary>
        private Dictionary<FlowAction, NavigationState> NavigationFlowDetailDictionary = new Dictionary<FlowAction, NavigationState>();

        private string NavigationActionString
        {
            get
            {
                // For MOVE the step count is appended, e.g. MOVE with 3 steps gives "MOVE:3";
                // every other action is just its enum name, such as "START".
                string navigationActionString = Action.ToString();
                if (Action.Equals(FlowAction.MOVE))
                {
                    navigationActionString = string.Concat(navigationActionString, ":", MoveNumOfSteps);
                }
                return navigationActionString;
            }
        }

        int MoveNumOfSteps { get; set; }

        internal bool IsInitialized { get; set; } = false;
        internal void StartNavigationFlow()
        {
            // Makes the START fetch happen once; IsInitialized is internally settable, so it can
            // be cleared to allow another start.
            if (!IsInitialized)
            {
                IsInitialized = true;
                Fetch(FlowAction.START, 1);
            }
        }

        private InterviewFlowHandler()
        {
            this.IsInitialized = false;
        }

        public static InterviewFlowHandler Instance
        {
            get { return instance; }
        }

        public void Fetch(FlowAction flowAction = FlowAction.RESET, int nSteps = 1)
        {
            // These are set before the lookup and request because NavigationActionString reads
            // both when building the payload.
            MoveNumOfSteps = nSteps;
            Action = flowAction;

            switch (flowAction)
            {
                case FlowAction.MOVE:
                    Action = FlowAction.MOVE;
                    if (!NavigationFlowDetailDictionary.ContainsKey(flowAction))
                    {
                        // MOVE is always sent with the "back" feature and an empty action.
                        NavigationFlowDetailDictionary.Add(flowAction, new NavigationState(BACK_KEY, string.Empty));
                    }
                    break;
                case FlowAction.START:
                    if (!NavigationFlowDetailDictionary.ContainsKey(flowAction))
                    {
                        NavigationFlowDetailDictionary.Add(flowAction, new NavigationState(START_KEY, string.Empty));
                    }
                    break;
            }

            // Null when neither the cache nor navData yields a state, for instance before the
            // first reply for actions other than START or MOVE; then nothing is sent and navData
            // stays unchanged.
            var data = GetNavigationState(flowAction);
            if (data != null) {
                dynamic navInfo = new JObject();
                navInfo[REQUESTED_FEATURE_KEY] = data.Feature;
                navInfo[REQUESTED_ACTION_KEY] = data.Action;
                navInfo[ACTION_KEY] = NavigationActionString;

                string response = ServiceBus.SyncGet(ServiceConstants.END_POINTS.NavigationService.ToString(), navInfo.ToString(), string.Empty);

                dynamic responseObject = JsonConvert.DeserializeObject(response);

                // A reply with any other status leaves the previous navData in place, so later
                // reads still see the last good state.
                if (responseObject[STATUS_KEY] == "200")
                {
                    navData = JsonConvert.DeserializeObject(responseObject[CONTENT_KEY][DETAILS_KEY].ToString());
                }
                else
                {
                    Log.Error(TAG, "Fetch failure, Feature : " + data.Feature + ", Action : " + data.Action + ", Status : " + responseObject[STATUS_KEY]);
                }
            }
            else
            {
                Log.Error(TAG, "Unable to fetch NavigationState for action : " + flowAction.ToString());
            }
        }

        internal void FetchTopic()
        {
            // With no type in navData the flow type defaults to Fuego, so topics are fetched then
            // too.
            if(GetFlowType().Equals(FlowType.Fuego))
            {
                string topicName = GetInfo(TOPIC_NAME_KEY);
                // No topic name in navData's info means no request and no change to fuegoData.
                if(!string.IsNullOrEmpty(topicName))
                {
                    dynamic navInfo = new JObject();
                    navInfo[REQUESTED_TOPIC_KEY] = topicName;

                    string response = ServiceBus.SyncGet(ServiceConstants.END_POINTS.FuegoService.ToString(), navInfo.ToString(), string.Empty);

                    dynamic responseObject = JsonConvert.DeserializeObject(response);

                    if (responseObject[STATUS_KEY] == "200")
                    {
                        // Fetching a topic again replaces the one stored under its name.
                        fuegoData[topicName] = JsonConvert.DeserializeObject(responseObject[CONTENT_KEY][DETAILS_KEY].ToString());
                    }
                }
            }
        }

        internal JObject GetTopicDetails()
        {
            JObject topicData = null;
            JToken data;
            string topicName = GetInfo(TOPIC_NAME_KEY);
            // A missing topic name becomes an empty key, which finds nothing unless a topic was
            // stored under that name.
            if (fuegoData.TryGetValue(topicName, out data))
            {
                // Re-parsing the stored text yields a new JObject, so changes made by the caller
                // do not alter fuegoData.
                topicData = JsonConvert.DeserializeObject<JObject>(data.ToString());
            }
            return topicData;
        }

        internal NavigationState GetNavigationState(FlowAction action = FlowAction.RESET)
        {
            JToken tempData;

            NavigationState navigationState = null;
            // A cached entry wins over navData, so once an action is cached it keeps that state
            // even after later replies replace navData.
            NavigationFlowDetailDictionary.TryGetValue(action, out navigationState);
            if (navigationState == null && navData.TryGetValue(CURRENT_STATE_KEY, out tempData))
            {
                // An empty or "start" current state means navData itself is deserialized as the
                // state; otherwise the state comes from the uiAction entry named "on" plus the
                // action, e.g. "onNext", which is then cached.
                if (string.IsNullOrEmpty(tempData.ToString()) || tempData.ToString().Equals(START_KEY))
                {
                    navigationState = JsonConvert.DeserializeObject<NavigationState>(navData.ToString());
                }
                else if (navData.TryGetValue(UI_ACTION_KEY, out tempData))
                {
                    string uiActionKey = "on" + action.ToString();
                    JToken tempUiActionData = tempData[uiActionKey];

                    if (tempUiActionData != null)
                    {
                        NavigationFlowDetailDictionary.Add(action, JsonConvert.DeserializeObject<NavigationState>(tempUiActionData.ToString()));
                        navigationState = NavigationFlowDetailDictionary[action];
                    }
                }
            }
            return navigationState;
        }

        internal string GetInfo(string key)
        {
            string value = string.Empty;
            JToken info;
            if (navData.TryGetValue(INFO_KEY, out info))
            {
                // A missing info object or key yields an empty string, never null.
                value = info.Value<string>(key) ?? string.Empty;
            }
            return value;
        }

        internal FlowType GetFlowType()
        {
            FlowType flowType = FlowType.Fuego;
            JToken tempData;
            if (navData.TryGetValue(TYPE_KEY, out tempData))
            {
                // If the text names no FlowType member, TryParse sets flowType to the enum's
                // default value, which need not be Fuego.
                Enum.TryParse(tempData.ToString(), out flowType);
            }
            return flowType;
        }

        internal void OnNavigationSuccess()
        {
            dynamic navInfo = new JObject();
            // Read before resetDefaults runs below, so the reported action and step count are
            // those of the fetch just completed.
            navInfo[ACTION_KEY] = NavigationActionString;
            JToken currentState;
            if (navData.TryGetValue(CURRENT_STATE_KEY, out currentState))
            {
                navInfo[CURRENT_STATE_KEY] = currentState.ToString();
            }
            ServiceBus.SyncPut(ServiceConstants.END_POINTS.NavigationService.ToString(), string.Empty, string.Empty,
                navInfo.ToString());
            resetDefaults();
        }

        internal void OnNavigationFailure()
        {
            Log.Error(TAG, "Loading navigation failure.");
            resetDefaults();
        }

        internal void resetDefaults()
        {
            // Restores the same values Action starts with, so the next call without arguments is a
            // RESET with one step.
            MoveNumOfSteps = 1;
            Action = FlowAction.RESET;
        }
    }
}
