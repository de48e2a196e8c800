namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel
{
    using System;
    using System.Collections.Generic;
    using Intuit.Dalvevik.Ttd.Platform.Services.Util;
    using Intuit.Dalvevik.Ttd.Views.ECommerce;
    using Intuit.Dalvevik.Ttd.Views.Util;
    using Newtonsoft.Json;

    /// <summary>
    /// View model of the product activation dialog: the page's address, whether the product is
    /// activated and the checks of the page's host.
    /// </summary>
    public class ActivationViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// To track the instance of the class across logs.
        /// </summary>
        private static readonly string TAG = typeof(ActivationViewModel).ToString();

        private Uri uri;
        private bool isConnected = true;

        #endregion

        /// <summary>
        /// Asks the dialog to close.
        /// </summary>
        public event Action CloseAction;

        public ActivationViewModel(string url)
        {
            URI = new Uri(url);
            Log.Info(TAG, "Launched product activation screen");
        }

        #region Properties

        /// <summary>
        /// The activation page the browser shows.
        /// </summary>
        public Uri URI
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
                OnPropertyChanged(nameof(URI));
            }
        }

        /// <summary>
        /// True once the licence server granted the product's activations and they were saved.
        /// </summary>
        public bool ProductActivated { get; private set; }

        /// <summary>
        /// Whether the page's host name resolved at the last host check.
        /// </summary>
        public bool IsHostNameResolved { get; private set; }

        /// <summary>
        /// False after the page failed to load for a network error or the host check failed.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
            set
            {
                isConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the entitled product activations again and records whether the product is
        /// activated; asks the dialog to close when it is and closeWhenActivated is set.
        /// </summary>
        public void CheckEntitledProductActivationsDetails(bool closeWhenActivated)
        {
            ProductActivated = ProductActivation.Instance.PersistEntitledProductActivations();
            Log.Info(TAG, "Product activated: " + ProductActivated);
            if (ProductActivated && closeWhenActivated)
            {
                CloseAction?.Invoke();
            }
        }

        /// <summary>
        /// Checks that the page's host answers and that its name resolves.
        /// </summary>
        public void VerifyHostConnections()
        {
            IsConnected = NetworkUtility.IsConnected(URI.AbsoluteUri);
            IsHostNameResolved = NetworkUtility.IsRemoteNameResolved(URI.Host);
            Log.Info(TAG, "Host " + URI.Host + " connected: " + IsConnected + ", name resolved: " + IsHostNameResolved);
        }

        /// <summary>
        /// The requested e-commerce fields as JSON text for the page.
        /// </summary>
        public string ActivationGetData(List<string> data)
        {
            return JsonConvert.SerializeObject(EntitlementService.Instance.GetECommerceData(data));
        }

        #endregion
    }
}
