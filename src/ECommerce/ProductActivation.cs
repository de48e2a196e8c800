using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Intuit.Dalvevik.ServiceBusWindows;
using Intuit.Dalvevik.Ttd.Kernel;
using Intuit.Dalvevik.Ttd.Models.Net;
using Intuit.Dalvevik.Ttd.Models.Oauth;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.Capabilities.Activation;
using Intuit.Dalvevik.Ttd.Views.Controllers;
using Intuit.Dalvevik.Ttd.Views.Oauth;
using Intuit.Dalvevik.Ttd.Views.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Views.ECommerce
{
    /// <summary>
    /// Product activation: the activation page's address and locale, and the licence and
    /// entitlement files written from the product activations the licence server grants.
    /// </summary>
    public sealed class ProductActivation
    {
        #region Fields

        /// <summary>
        /// To track the instance of the class across logs.
        /// </summary>
        private static readonly string TAG = typeof(ProductActivation).ToString();

        private static readonly ProductActivation _instance = new ProductActivation();

        #endregion

        #region Properties

        public static ProductActivation Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// The activation page's address the activation dialog was opened with, without the shell
        /// and locale parameters.
        /// </summary>
        public static string activationWidgetURL { get; set; }

        #endregion

        private ProductActivation()
        {
        }

        #region Methods

        /// <summary>
        /// The dialogs' locale: the dialog language in lower case and the launch's country, for
        /// example "en_CA".
        /// </summary>
        public static string GetLocale()
        {
            return DialogController.Instance.dialogContext.Language.ToLower() + "_" + EnvironmentData.GetValue("PRODCOUNTRY");
        }

        /// <summary>
        /// Reads the entitled product activations with a sign-in token and, only when the licence
        /// server answers 200, writes the licence and entitlement files, keeping the old ones as
        /// backups. False when the server refuses or anything fails; failures are logged.
        /// </summary>
        public bool PersistEntitledProductActivations()
        {
            string tid = Guid.NewGuid().ToString();
            try
            {
                BearerTokenResponse authToken = OAuth2.Instance.GetAuthToken();
                if (authToken == null || string.IsNullOrWhiteSpace(authToken.access_token))
                {
                    Log.Error(TAG, "No sign-in token to read the entitled product activations");
                    return false;
                }

                string url = NetworkUtility.GetURLFromRedirects(EnvironmentData.GetValue("EntitledProductActivationsAPI"));
                if (string.IsNullOrEmpty(url))
                {
                    Log.Error(TAG, "No address for the entitled product activations");
                    return false;
                }

                JObject header = new JObject
                {
                    { "Content-Type", "application/json" },
                    { "intuit_tid", tid },
                    { "Authorization", "Bearer " + authToken.access_token },
                    { "intuit_locale", GetLocale() },
                    { "intuit_originatingip", NetworkUtility.GetIPAddress() },
                    { "x-intuit-icp-license-id", EnvironmentData.GetValue("License") }
                };
                JObject options = new JObject
                {
                    { "endpoint", url + "?alternateEntitlementCredential=" + HttpUtility.UrlEncode(EnvironmentData.GetValue("MachineCode")) },
                    { "timeout", ConfigurationUtil.GetString("Endpoint.Entitlement.Timeout") }
                };

                string reply = ServiceBus.SyncGet(ServiceConstants.END_POINTS.HttpService.ToString(), header.ToString(), options.ToString());
                if (string.IsNullOrWhiteSpace(reply))
                {
                    Log.Error(TAG, "No reply for the entitled product activations tid=" + tid);
                    return false;
                }

                ServiceBusResponse response = JsonConvert.DeserializeObject<ServiceBusResponse>(reply);
                if (response.Status != 200)
                {
                    Log.Error(TAG, "Entitled product activations refused (" + response.Status + ") tid=" + tid);
                    return false;
                }

                WriteActivationFiles(response.Content.Body.body);
                Log.Info(TAG, "Licence and entitlement files written tid=" + tid);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on persisting the entitled product activations tid=" + tid, ex);
            }
            return false;
        }

        /// <summary>
        /// The licence file holds every value of the activations as key=value lines, with the time
        /// stamp, encrypted; the entitlement file holds the activations as XML.
        /// </summary>
        private static void WriteActivationFiles(string activations)
        {
            List<PersistActivationData> licence = JObject.Parse(activations).Descendants().OfType<JValue>()
                .Select(value => new PersistActivationData { key = value.Path, value = value.ToString() }).ToList();
            licence.Add(new PersistActivationData { key = "TimeStamp", value = CommonUtilities.GenerateTimeStamp() });
            string licenceText = Encryption.Encrypt(string.Join(Environment.NewLine, licence.Select(data => data.key + "=" + data.value)),
                CommonUtilities.LicenseEncryptionKey());
            string entitlementText = JsonConvert.DeserializeXmlNode(activations, "EntitledProductActivations").OuterXml;

            Replace(CommonUtilities.GetLicenseFilePath(), CommonUtilities.GetLicenseFilePath(true), licenceText);
            Replace(CommonUtilities.GetEntitlementFilePath(), CommonUtilities.GetEntitlementFilePath(true), entitlementText);
        }

        private static void Replace(string path, string backupPath, string text)
        {
            File.Delete(backupPath);
            CommonUtilities.MoveFileToLocation(path, backupPath);
            File.WriteAllText(path, text);
        }

        #endregion
    }
}
