/*
 * Backs the purchase screen. It holds the page address, exposes a close command that calls back
 * into the hosting view, serializes entitlement data to JSON, and checks whether a host name
 * resolves. URI raises a change notification, so a bound view can follow address changes.
 * PurchasePageUrls stays null until Initialize runs.
 */
namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel
{
    using Intuit.Dalvevik.Ttd.Platform.Services.Util;
    using Intuit.Dalvevik.Ttd.Views.ECommerce;
    using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Web.Script.Serialization;
    using System.Windows.Input;

    /// <summary>
    /// View model for the product purchase screen
    /// </summary>
    public class ECommerceViewModel : ViewModelBase
    {
        #region Fields
        private static readonly string TAG = typeof(ECommerceViewModel).ToString();

        private const string ORDER_VERIFICATION_ORCHESTRATION_ENDPOINT = "Endpoint.OrderVerificationOrchestration";
        private const string ENTITLEMENT_VERIFICATION_ORCHESTATION_ENDPOINT = "Endpoint.EntitlementVerificationOrchestration";
        private const string ENTITLED_TYPE_ORDERED = "Ordered";
        private const string ENTITLED_TYPE_RESTORED = "Restored";
        /// <summary>
        /// Set by the owning view. While it is null, the close command does nothing.
        /// </summary>
        internal Action CloseAction;
        private Uri _uri;

        #region Command Declarations
        private RelayCommand _closeCommand;
        #endregion

        #endregion

        public IList<Uri> PurchasePageUrls { get; set; }

        /// <summary>
        /// A null, empty or whitespace url leaves URI null. Any other text must be an absolute URI,
        /// because the Uri constructor throws on a malformed or relative string.
        /// </summary>
        public ECommerceViewModel(string url)
        {
            URI = !string.IsNullOrWhiteSpace(url) ? new Uri(url) : null;
            Log.Info(TAG, "Launched Product purchase Screen");
        }

        /// <summary>
        /// Leaves URI, CloseAction and PurchasePageUrls null until they are set.
        /// </summary>
        public ECommerceViewModel()
        {
        }

        /// <summary>
        /// Creates a new list on every call, dropping any URLs collected before.
        /// </summary>
        public void Initialize()
        {
            PurchasePageUrls = new List<Uri>();
        }

        public Uri URI
        {
            get
            {
                return _uri;
            }
            set
            {
                _uri = value;
                OnPropertyChanged("URI");
            }
        }

        #region Properties

        public override string WindowTitle
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.BrowserWindowTitleKey);
            }
        }

        public int NavigationTimeoutInterval { get; set; }

        /// <summary>
        /// Passes the list straight to EntitlementService and returns its result as a JSON string,
        /// so the JSON shape follows whatever that service returns.
        /// </summary>
        public string ECommerceGetData(List<string> data)
        {
            JavaScriptSerializer jS = new JavaScriptSerializer();
            return jS.Serialize(EntitlementService.Instance.GetECommerceData(data));
        }

        #endregion

        #region Command Declarations
        /// <summary>
        /// Its can-execute delegate returns true, so a bound button is never disabled.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(
                        () =>
                        {
                            ExecuteCloseCommand();
                        },
                        () =>
                        {
                            // Enable button
                            return true;
                        });
                }
                return _closeCommand;
            }
        }
        #endregion

        #region Methods
        #region Auto-Generated Command Methods

        private void ExecuteCloseCommand()
        {
            CloseAction?.Invoke();
        }
        #endregion
        #endregion

        #region Internal Methods
        /// <summary>
        /// Checks only that DNS returns at least one address, not that the host answers, and the
        /// lookup blocks the calling thread. Any exception, including one from a null or empty host
        /// name, yields false, so a caller cannot tell a bad name from a network failure.
        /// </summary>
        internal bool VerifyConnectivity(string hostName)
        {
            bool retVal = false;
            try
            {
                IPAddress[] listOfIP = Dns.GetHostAddresses(hostName);
                retVal = ((null != listOfIP) && listOfIP.Any()) ? true : false;
            }
            catch (SocketException)
            {
                retVal = false;
            }

            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }
        #endregion
    }
}
