/*
 * Fetches the list of products a user is entitled to from a remote entitlement service through a
 * synchronous service bus HTTP call. The static constructor reads the endpoint, timeout, machine
 * credential, tax year and locale once, before the shared Instance is first used.
 * GetEntitledProducts takes a bearer token from OAuth2 when the caller passes none, and builds the
 * JSON header and endpoint objects the bus expects. It resolves the URL through redirects, falling
 * back to a fixed address per environment, then unwraps the bus envelope and deserializes the
 * inner body. Every failure is logged with a per-call trace id and results in null.
 */
using Intuit.Dalvevik.Ttd.Models.ECommerce;
using Intuit.Dalvevik.Ttd.Models.Net;
using Intuit.Dalvevik.Ttd.Models.Oauth;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.Oauth;
using Intuit.Dalvevik.Ttd.Views.Util;
using Intuit.Dalvevik.ServiceBusWindows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Web;

namespace Intuit.Dalvevik.Ttd.Views.ECommerce
{
    /// <summary>
    ///
    /// Entitlement library
    ///
    /// </summary>
    public sealed class Entitlement
    {
        /// <summary>
        /// TAG
        /// </summary>
        private static readonly string TAG = typeof(Entitlement).ToString();

        /// <summary>
        /// Instance of Entitlement
        /// </summary>
        private static readonly Entitlement _instance = new Entitlement();

        /// <summary>
        /// Entitled_Products_URL
        /// </summary>
        private static readonly string Entitled_Products_URL = string.Empty;

        /// <summary>
        /// Entitlement_Timeout
        /// </summary>
        private static readonly string Entitlement_Timeout = string.Empty;

        /// <summary>
        /// AlternateEntitlementCredential
        /// </summary>
        private static readonly string AlternateEntitlementCredential = string.Empty;

        /// <summary>
        /// App Locale - {LOCALE_LANGUAGE}_{LOCALE_COUNTRY} Ex:en_US
        /// </summary>
        public static readonly string Locale = string.Empty;

        /// <summary>
        /// TaxYear
        /// </summary>
        private static readonly string TaxYear = string.Empty;

        /// <summary>
        /// App Token
        /// </summary>
        private readonly string App_Token = string.Empty;

        /// <summary>
        /// Instance
        /// </summary>
        public static Entitlement Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Runs once before the type is first used, and the readonly statics assigned here replace
        /// their empty initial values.
        /// </summary>
        static Entitlement()
        {
            Entitled_Products_URL = EnvironmentData.GetValue("EntitledProductsAPI");
            Entitlement_Timeout = ConfigurationUtil.GetString("Endpoint.Entitlement.Timeout");
            AlternateEntitlementCredential = EnvironmentData.GetValue("MachineCode");
            TaxYear = EnvironmentData.GetValue("TAX_YEAR");
            // Joins language and country with an underscore, so "en" and "US" give en_US.
            Locale = EnvironmentData.GetValue("PRODLANG") + "_" + EnvironmentData.GetValue("PRODCOUNTRY");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Entitlement()
        {
        }

        /// <summary>
        /// To get list of entitled products for a user
        /// </summary>
        /// <returns>EntitledProductsResponse</returns>
        public EntitledProductsResponse GetEntitledProducts(string licenseID, string accessToken)
        {
            // Stays null on every failure path, so the value returned after the catch is null.
            EntitledProductsResponse entitledProductsResponse = null;

            // Declared outside the try so that the catch can log it; it is still null if the
            // failure happens before the GUID is created.
            string inTraceID = null;

            try
            {
                // A token supplied by the caller is used as is; only a blank one causes an OAuth2
                // lookup.
                if (string.IsNullOrWhiteSpace(accessToken))
                {
                    BearerTokenResponse authToken = OAuth2.Instance.GetAuthToken();

                    if (authToken == null || string.IsNullOrWhiteSpace(authToken.access_token))
                    {
                        // The exception is caught below, logged, and the method returns null.
                        throw new Exception("Empty or null bearer token.");
                    }
                    accessToken = authToken.access_token;
                }

                // A new GUID for each call, sent as the trace header and written into every log
                // line for this request.
                inTraceID = System.Guid.NewGuid().ToString();

                // Both header and endpoint data are built as JObjects and passed to the service
                // bus as JSON strings.
                JObject header = new JObject();
                header["Content-Type"] = "application/json";
                header["intuit_tid"] = inTraceID;
                header["Authorization"] = string.Format("Bearer {0}", accessToken);
                header["intuit_locale"] = Locale;
                header["intuit_originatingip"] = NetworkUtility.GetIPAddress();
                header["x-intuit-icp-license-id"] = licenseID;

                JObject endpoints = new JObject();

                string url = NetworkUtility.GetURLFromRedirects(Entitled_Products_URL);

                if (string.IsNullOrEmpty(url))
                {
                    // An empty redirect result selects a fallback by environment: the value
                    // PreProd, compared without regard to case, picks the test endpoint, and any
                    // other value picks production.
                    var environment = EnvironmentData.GetValue("ICPEnvironment");
                    if (environment.Equals("PreProd", StringComparison.OrdinalIgnoreCase))
                    {
                        url = "https://webs-entitlement-v1-e2e.api.vendor.example/v1/entitled-products";
                    }
                    else
                    {
                        url = "https://webs-entitlement-v1.api.vendor.example/v1/entitled-products";
                    }
                }

                // Produces, for example, url?offset=0&limit=50&alternateEntitlementCredential=…
                // from BuildEntitlementRequestQueryParameters.
                endpoints["endpoint"] = string.Format(url + "?{0}", BuildEntitlementRequestQueryParameters());
                endpoints["timeout"] = Entitlement_Timeout;

                // Blocks the calling thread until the service bus returns the response text.
                string response = ServiceBus.SyncGet(ServiceConstants.END_POINTS.HttpService.ToString(), header.ToString(), endpoints.ToString());

                if (string.IsNullOrWhiteSpace(response))
                {
                    Log.Error(TAG, "Error in parsing the response body:  tid: " + inTraceID);
                    return null;
                }

                // The bus wraps the HTTP result in an envelope, and the service payload is in
                // Content.Body.body.
                ServiceBusResponse getResponse = JsonConvert.DeserializeObject<ServiceBusResponse>(response);

                if (getResponse == null || getResponse.Content == null || getResponse.Content.Body == null)
                {
                    Log.Error(TAG, "Error in parsing the response :  tid: " + inTraceID);
                    return null;
                }

                // The body text is passed to ExtractString with brace delimiters, and that result
                // is deserialized into the response model.
                entitledProductsResponse = JsonConvert.DeserializeObject<EntitledProductsResponse>(CommonUtilities.ExtractString(getResponse.Content.Body.body, '{', '}'));

                if (entitledProductsResponse == null)
                {
                    Log.Error(TAG, "Error in parsing the response body:  tid: " + inTraceID);
                    return null;
                }
                return entitledProductsResponse;
            }
            catch (Exception ex)
            {
                // Also catches network and JSON errors; after logging, the method falls through
                // and returns null.
                Log.Error(TAG, "Get Entitled Products Error: " + ex.Message + " tid: " + inTraceID);
            }
            return entitledProductsResponse;
        }

        /// <summary>
        /// Builds Entitlement Request Query Parameters
        /// </summary>
        /// <returns></returns>
        private string BuildEntitlementRequestQueryParameters()
        {
            // Parsing an empty string gives a writable collection whose ToString produces a
            // URL-encoded key=value&… string.
            var queryParameters = HttpUtility.ParseQueryString(string.Empty);

            queryParameters["offset"] = "0";
            // Requests one page starting at record 0 with up to 50 items; no later pages are
            // fetched.
            queryParameters["limit"] = "50";
            queryParameters["alternateEntitlementCredential"] = AlternateEntitlementCredential;
            queryParameters["licenseID"] = "headers:x-intuit-icp-license-id";

            return queryParameters.ToString();
        }
    }
}
