/*
 * Gets an OAuth2 bearer token in two form-encoded POSTs, both sent through the service bus HTTP
 * endpoint. The first POST activates a client using the app token and offering id, and its reply
 * yields a client id and secret. The second exchanges those, as HTTP Basic credentials, for a
 * token using the client-credentials grant. Settings are read once in the static constructor and
 * shared by the single eager instance. GetAuthToken chains the two steps and returns null if
 * either one yields nothing. Failures inside each request's try block are logged with the URL and
 * a per-request transaction id and turned into null.
 */
namespace Intuit.Dalvevik.Ttd.Views.Oauth
{
    using System;
    using System.Text;
    using Intuit.Dalvevik.Ttd.Models.Net;
    using Intuit.Dalvevik.Ttd.Models.Oauth;
    using Intuit.Dalvevik.Ttd.Platform.Services;
    using Intuit.Dalvevik.Ttd.Platform.Services.Util;
    using Intuit.Dalvevik.Ttd.Views.Util;
    using Intuit.Dalvevik.ServiceBusWindows;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// OAuth2 class
    /// </summary>
    public class OAuth2
    {
        /// <summary>
        /// TAG means logging string
        /// </summary>
        private static readonly string TAG = typeof(OAuth2).ToString();

        /// <summary>
        /// singleton instance
        /// </summary>
        private static readonly OAuth2 _instance = new OAuth2();

        /// <summary>
        /// application token
        /// </summary>
        private static readonly string App_Token = string.Empty;

        /// <summary>
        /// offering id
        /// </summary>
        private static readonly string Offering_Id = string.Empty;

        /// <summary>
        /// activate client oauth url
        /// </summary>
        private static readonly string Oauth_ActivateClient_URL = string.Empty;

        /// <summary>
        /// bearer token oauth url
        /// </summary>
        private static readonly string Oauth_BearerToken_URL = string.Empty;

        /// <summary>
        /// timeout for oauth-api call.
        /// </summary>
        private static readonly string Oauth_Timeout = string.Empty;

        /// <summary>
        /// Initializes static members of the <see cref="OAuth2"/> class. 
        /// static constructor (called only once during application lifetime)
        /// </summary>
        static OAuth2()
        {
            // Read once per process, so later environment changes do not reach this class;
            // readonly statics can only be assigned here.
            App_Token = EnvironmentData.GetValue("AppToken");
            Offering_Id = EnvironmentData.GetValue("OfferingId");
            Oauth_ActivateClient_URL = EnvironmentData.GetValue("ActivateClientURL");
            Oauth_BearerToken_URL = EnvironmentData.GetValue("BearerTokenURL");
            // The timeout stays a string and is copied as-is into each request's options.
            Oauth_Timeout = ConfigurationUtil.GetString("Endpoint.OAuth2.Timeout", "", "GetValue");
        }

        /// <summary>
        /// singleton instance.
        /// </summary>
        public static OAuth2 Instance
        {
            get
            {
                // The instance is created by the static field initializer, so every caller shares
                // one object.
                return _instance;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="OAuth2"/> class from being created.
        /// </summary>
        private OAuth2()
        {
        }

        /// <summary>
        /// Method to Get Oauth2 Auth Token
        /// </summary>
        public BearerTokenResponse GetAuthToken()
        {
            // Empty or whitespace credentials mean activation failed, so the token request is
            // skipped.
            string credentials = this.GetActivateClientCredential();
            if (!string.IsNullOrWhiteSpace(credentials))
            {
                return this.GetBearerToken(credentials);
            }

            return null;
        }

        /// <summary>
        /// Method to Activate Client
        /// </summary>
        private string GetActivateClientCredential()
        {
            // Each call gets a fresh GUID. It is sent as the transaction id header and repeated in
            // every log line, so a failure can be matched to its request.
            string tid = Guid.NewGuid().ToString();
            // If the redirect lookup returns null or empty, a fixed URL is chosen by environment.
            // The comparison ignores case, so "preprod" also selects pre-production.
            string url = NetworkUtility.GetURLFromRedirects(Oauth_ActivateClient_URL);
            if (string.IsNullOrEmpty(url))
            {
                if(EnvironmentData.GetValue("ICPEnvironment").Equals("PreProd", StringComparison.OrdinalIgnoreCase))
                {
                    url = "https://oauth-preprod.example/oauth2/v1/clients";
                }
                else
                {
                    url = "https://oauth.example/oauth2/v1/clients";   
                }
            }

            try
            {
                JObject inputBody = new JObject();
                // Builds the form body x_app_token=<app token>&x_client_context=<offering id>.
                inputBody["Body"] = string.Format("{0}={1}&{2}={3}", "x_app_token", App_Token, "x_client_context", Offering_Id);

                JObject inputHeaders = new JObject();
                inputHeaders["Content-Type"] = "application/x-www-form-urlencoded";
                inputHeaders["intuit_tid"] = tid;

                JObject inputOptions = new JObject();
                inputOptions["endpoint"] = url;
                inputOptions["timeout"] = Oauth_Timeout;

                // The request is described as three JSON strings: headers, options holding
                // endpoint and timeout, and the body under "Body". All three are posted to the
                // HttpService endpoint.
                string output = ServiceBus.SyncPost(ServiceConstants.END_POINTS.HttpService.ToString(), inputHeaders.ToString(), inputOptions.ToString(), inputBody.ToString());

                if (string.IsNullOrWhiteSpace(output))
                {
                    Log.Error(TAG, "Failure in POST call to URL " + url + " tid=" + tid);
                    return null;
                }

                // The reply is wrapped twice: the service bus envelope's Content.Body.body holds
                // the raw HTTP body as a string, which is deserialized again below.
                ServiceBusResponse sbResponse = JsonConvert.DeserializeObject<ServiceBusResponse>(output);
                if (sbResponse == null || sbResponse.Content == null || sbResponse.Content.Body == null)
                {
                    Log.Error(TAG, "Failure in parsing the response from URL " + url + " tid=" + tid);
                    return null;
                }

                ActivateClientResponse activateClient = JsonConvert.DeserializeObject<ActivateClientResponse>(sbResponse.Content.Body.body);
                if (activateClient == null)
                {
                    Log.Error(TAG, "Failure in parsing the response body from URL " + url + " tid=" + tid);
                    return null;
                }

                // Forms HTTP Basic credentials. For example, client_id "abc" and client_secret
                // "xyz" become "abc:xyz", which is UTF-8 encoded and then Base64 encoded as
                // "YWJjOnh5eg==".
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", activateClient.client_id, activateClient.client_secret)));
            }
            catch (Exception ex)
            {
                // Any exception while building, sending or parsing is logged with its message and
                // falls through to null.
                Log.Error(TAG, "Exception occurred in Get Activate Client Credential " + url + " tid=" + tid + " " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Method to Get Bearer Token
        /// </summary>
        /// <param name="credentials"></param>
        private BearerTokenResponse GetBearerToken(string credentials)
        {
            string tid = Guid.NewGuid().ToString();
            // Uses the same redirect lookup and environment fallback as activation, here for the
            // token endpoint.
            string url = NetworkUtility.GetURLFromRedirects(Oauth_BearerToken_URL);
            if (string.IsNullOrEmpty(url))
            {
                if (EnvironmentData.GetValue("ICPEnvironment").Equals("PreProd", StringComparison.OrdinalIgnoreCase))
                {
                    url = "https://oauth-preprod.example/oauth2/v1/tokens/bearer";
                }
                else
                {
                    url = "https://oauth.example/oauth2/v1/tokens/bearer";
                }
            }

            try
            {
                JObject inputBody = new JObject();
                // With the client-credentials grant, the client is identified only by the Basic
                // header added below.
                inputBody["Body"] = "grant_type=client_credentials";  // "Request body string" 

                JObject inputHeaders = new JObject();
                inputHeaders["Content-Type"] = "application/x-www-form-urlencoded";
                inputHeaders["intuit_tid"] = tid;
                // credentials is the Base64 string produced by GetActivateClientCredential.
                inputHeaders["Authorization"] = string.Format("Basic {0}", credentials);

                JObject inputOptions = new JObject();
                inputOptions["endpoint"] = url;
                inputOptions["timeout"] = Oauth_Timeout;

                string output = ServiceBus.SyncPost(ServiceConstants.END_POINTS.HttpService.ToString(), inputHeaders.ToString(), inputOptions.ToString(), inputBody.ToString());

                if (string.IsNullOrWhiteSpace(output))
                {
                    Log.Error(TAG, "Failure in POST call to URL " + url + " tid=" + tid);
                    return null;
                }

                ServiceBusResponse sbResponse = JsonConvert.DeserializeObject<ServiceBusResponse>(output);
                if (sbResponse == null || sbResponse.Content == null || sbResponse.Content.Body == null)
                {
                    Log.Error(TAG, "Failure in parsing the response from URL " + url + " tid=" + tid);
                    return null;
                }

                // The token object is returned as deserialized; none of its fields are inspected
                // here.
                BearerTokenResponse bearer = JsonConvert.DeserializeObject<BearerTokenResponse>(sbResponse.Content.Body.body);
                if (bearer == null)
                {
                    Log.Error(TAG, "Failure in parsing the response body from URL " + url + " tid=" + tid);
                    return null;
                }

                return bearer;
            }
            catch (Exception ex)
            {
                // Exceptions are handled as in activation: logged with URL and tid, then returned
                // as null.
                Log.Error(TAG, "Exception occurred in Get Bearer Token " + url + " tid=" + tid + " " + ex.Message);
            }

            return null;
        }
    }
}
