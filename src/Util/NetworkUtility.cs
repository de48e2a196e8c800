/*
 * Static network helpers that read the local IPv4 address, probe reachability and classify
 * certificate failures. Reachability is checked in three ways: a native check, an HTTP request
 * with a timeout, or an HTTPS request whose only purpose is name resolution. IsConnected starts an
 * asynchronous request and blocks until the response callback sets the shared state object's
 * event, while a thread-pool wait aborts the request if it times out. GetURLFromRedirects and
 * CreateTokenForDataSharing both send their requests through the service bus's HTTP endpoint with
 * JSON headers and config, then unwrap the bus response. CreateTokenForDataSharing first resolves
 * its endpoint from Entitled_Token_URL through GetURLFromRedirects, then posts entitlement data
 * with an OAuth bearer token and returns the token ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Intuit.Dalvevik.Ttd.Models.Net;
using Intuit.Dalvevik.Ttd.Models.Oauth;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Ttd.Models.ECommerce;
using Newtonsoft.Json.Linq;
using Intuit.Dalvevik.ServiceBusWindows;
using Intuit.Dalvevik.Ttd.Models;
using Newtonsoft.Json;
using Intuit.Dalvevik.Ttd.Views.ECommerce;
using Intuit.Dalvevik.Ttd.Views.Oauth;

namespace Intuit.Dalvevik.Ttd.Views.Util
{
    public static class NetworkUtility
    {
        /// <summary>
        /// The native check is imported from a companion DLL by ordinal; VerifyInternetConnection
        /// treats a return of 0 as success.
        /// </summary>
        [DllImport("Intuit.Dalvevik.CommonUtils.DLL", EntryPoint = "#11", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IsInternetDomainDNSResolvable();

        #region Fields

        /// <summary>
        /// Log tag used by every method here; it holds the full type name.
        /// </summary>
        private static readonly String TAG = typeof(NetworkUtility).ToString();
        /// <summary>
        /// Loopback fallback that GetIPAddress returns when no IPv4 address is found or the lookup
        /// throws.
        /// </summary>
        private static String DEFAULT_IP_ADDRESS = "127.0.0.1";

        /// <summary>
        /// Read by CreateTokenForDataSharing on every call to find its POST endpoint; when the
        /// redirect lookup on it yields null or empty, fixed hosts are used instead.
        /// </summary>
        public static string Entitled_Token_URL { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the IP Address.
        /// </summary>
        /// <returns>String.</returns>
        public static String GetIPAddress()
        {
            // Resolves the machine's own host name and returns the first IPv4 entry in list order.
            try
            {
                String hostName = Dns.GetHostName();
                if (!string.IsNullOrEmpty(hostName))
                {
                    IPHostEntry host = Dns.GetHostEntry(hostName);
                    if (host != null)
                    {
                        IPAddress[] ipAddressList = host.AddressList;
                        if (ipAddressList != null)
                        {
                            foreach (IPAddress ip in ipAddressList)
                            {
                                // IPv6 entries are skipped, so a host that has only IPv6 addresses
                                // gets the loopback default.
                                if (ip.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    return (ip.ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, and the caller still receives the loopback
                // default below.
                Log.Error(TAG, "Failed  to get the IP Address" + ex, null);
            }

            return DEFAULT_IP_ADDRESS;
        }


        /// <summary>
        /// True only when the native check returns exactly 0; any other value, negative ones
        /// included, gives false.
        /// </summary>
        public static bool VerifyInternetConnection()
        {
            if (IsInternetDomainDNSResolvable() == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns><c>true</c> is connected; otherwise, <c>false</c>.</returns>
        public static bool IsConnected(String endpoint)
        {
            // The state object is shared with two pool-thread callbacks: the response callback
            // fills response and sets allDone, and the timeout callback aborts request.
            ConnectivityCheckRequestState state = new ConnectivityCheckRequestState();
            bool isConnected = false;
          
            try
            {
                // A blank endpoint returns false before any request is made, and the finally block
                // still closes the event.
                if (string.IsNullOrWhiteSpace(endpoint))
                {
                    return false;
                }
                    

                // The request is stored in state before BeginGetResponse so that the timeout
                // callback can abort it. The wait is registered with executeOnlyOnce set to true
                // and request.Timeout as its limit.
                var request = state.request = WebRequest.Create(endpoint) as HttpWebRequest;

                //Register a timeout
                ThreadPool.RegisterWaitForSingleObject(
                    request.BeginGetResponse(
                        new AsyncCallback(ConnectivityCheckGetResponseCallback), state).AsyncWaitHandle,
                    new WaitOrTimerCallback(ConnectivityCheckTimeoutCallback), state, request.Timeout, true);

                // This wait has no limit of its own. It still returns on timeout because the abort
                // makes EndGetResponse throw in the callback, and that callback's finally block
                // sets allDone. With the default Timeout of 100,000 ms, the caller waits about
                // that long before the abort.
                state.allDone.WaitOne();

                // HttpWebRequest throws on error statuses such as 404, which leaves response null
                // and the result false; only a 200 reply counts as connected.
                if (state.response != null)
                    isConnected = (state.response.StatusCode == HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error checking connectivity", ex);
            }
            finally
            {
                // The response is opened on a pool thread but always closed here, including when
                // an error was logged; so is the wait handle.
                if (state != null && state.response != null)
                    state.response.Close();
                state.allDone.Close();
            }

            return isConnected;
        }

        /// <summary>
        /// Connectivities the check get response callback.
        /// </summary>
        /// <param name="ar">The ar.</param>
        private static void ConnectivityCheckGetResponseCallback(IAsyncResult ar)
        {
            // Runs on a pool thread when the request completes or is aborted.
            var state = ar.AsyncState as ConnectivityCheckRequestState;

            if (state != null)
            {
                try
                {
                    var request = state.request;
                    // An abort or an error status throws here; the exception is logged and
                    // response stays null.
                    state.response = request.EndGetResponse(ar) as HttpWebResponse;
                }
                catch (Exception e)
                {
                    Log.Error(TAG, "Error checking connectivity", e);
                }
                finally
                {
                    // Set in finally so that the caller blocked in IsConnected always wakes,
                    // whether the request succeeded or failed.
                    if (state.allDone != null)
                        state.allDone.Set();
                }
            }
            else
            {
                // Not reached from IsConnected, which always passes its own non-null state object.
                Log.Error(TAG, "Error checking asynchronous connectivity", null);
            }
        }

        /// <summary>
        /// Connectivities the check timeout callback.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="timedOut">if set to <c>true</c> [timed out].</param>
        private static void ConnectivityCheckTimeoutCallback(object state, bool timedOut)
        {
            // The wait fires once. When the response arrives first, timedOut is false and nothing
            // is done. On timeout, Abort makes the pending response fail, so the response callback
            // still sets allDone.
            if (timedOut)
            {
                var requestState = state as ConnectivityCheckRequestState;

                if (requestState != null && requestState.request != null)
                    requestState.request.Abort();
            }
        }

        /// <summary>
        /// Determines whether remote name is resolved.
        /// </summary>
        /// <param name="domainName">Name of the domain.</param>
        /// <returns><c>true</c> if [is remote name resolve] [the specified domain name]; otherwise, <c>false</c>.</returns>
        public static bool IsRemoteNameResolved(string domainName)
        {
            // Returns false only for certificate trust failures and for WebExceptions whose status
            // shows the host could not be resolved, connected to, sent to or read from. For
            // example, a 500 reply raises a WebException with ProtocolError status, which matches
            // neither test, so the result is true.
            try
            {
                // Only the exception matters; any response, even an HTTP error status, shows the
                // name resolved. The response is never read, only closed.
                WebRequest.Create(String.Format("https://{0}", domainName)).GetResponse().Close();
            }
            catch (Exception ex)
            {
                // This test comes before the status test because TrustFailure is itself a
                // WebException status and would otherwise fall through as resolved.
                if (IsConnectionNotSecure(ex))
                {
                    Log.Error(TAG, "The remote connection is not Secure. Error message: " + ex.Message, null);
                    return false;
                }
                if (ex is WebException)
                {
                    var we = ex as WebException;
                    // Timeout and ProtocolError statuses match none of these, are not logged, and
                    // count as resolved.
                    if (we != null && (we.Status == WebExceptionStatus.NameResolutionFailure || 
                        we.Status == WebExceptionStatus.ConnectFailure || we.Status == WebExceptionStatus.ReceiveFailure || 
                        we.Status == WebExceptionStatus.SendFailure))
                    {
                        Log.Error(TAG, string.Format("The remote name({0}) resolution is failed. Error message: {1}",
                                                     domainName, ex.Message), null);
                        return false;
                    }
                }
                else
                {
                    // Non-web exceptions, such as a UriFormatException from a malformed domain
                    // name, are logged but still lead to true.
                    Log.Error(TAG, string.Format("Error on remote name({0}) resolve. Error message: {1}", domainName, ex.Message), null);
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether connection is not secure.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns><c>true</c> if [is connection not secure] [the specified ex]; otherwise, <c>false</c>.</returns>
        public static bool IsConnectionNotSecure(Exception ex)
        {
            // ex must not be null. Only the direct inner exception is examined, and ToLower makes
            // the message match case-insensitive; an AuthenticationException nested deeper is not
            // found.
            var isConnectionNotSecure = false;
            var we = ex as WebException;
            if (we != null && (we.Status == WebExceptionStatus.TrustFailure))
            {
                isConnectionNotSecure = true;
            }
            else if (ex.InnerException != null)
            {
                if (ex.InnerException is AuthenticationException)
                {
                    var authenticationException = ex.InnerException as AuthenticationException;
                    var message = authenticationException.Message.ToLower();
                    if (message.Contains("certificate is invalid"))
                    {
                        isConnectionNotSecure = true;
                    }
                }
            }
            return isConnectionNotSecure;
        }

        public static string GetURLFromRedirects(string redirectUrl)
        {
            // A fresh GUID for each call is sent as the transaction ID header and repeated in
            // every log line, so all the logs for one call can be matched.
            String tokenID = Guid.NewGuid().ToString();

            try
            {
                // The anonymous object only names the header keys used below.
                var headerTag =
                    new
                        {
                            ContentType = "Content-Type",
                            TID = "intuit_tid",
                            IPAddress = "intuit_originatingip"
                        };
                var headers = new JObject
                    {
                        {headerTag.ContentType, "application/json"},
                        {headerTag.TID, tokenID},
                        {headerTag.IPAddress, GetIPAddress()}
                    };
                // The config tells the service bus which URL to call; here the timeout is sent as
                // the number 10.
                var config = new JObject
                    {
                        {"endpoint", redirectUrl},
                        {"timeout", 10}
                    };
                // A synchronous call through the bus's HTTP service; the bus makes the actual HTTP
                // request and returns its result as a JSON string.
                string jsonStringResponse = ServiceBus.SyncGet(
                        ServiceConstants.END_POINTS.HttpService.ToString(), headers.ToString(), config.ToString());

                if (String.IsNullOrWhiteSpace(jsonStringResponse))
                {
                    Log.Error(TAG, "Failure in Get call to URL " + redirectUrl + " tid=" + tokenID, null);
                    return null;
                }

                var serviceBusResponse =
                    JsonConvert.DeserializeObject<ServiceBusResponse>(jsonStringResponse);
                // Status is the status of the bus response, and anything other than 200 returns
                // null.
                if (null == serviceBusResponse || serviceBusResponse.Status != 200)
                {
                    Log.Error(TAG, "GET call not succeeded " + redirectUrl + " tid = " + tokenID, null);
                    return null;
                }

                // The result is the Location header of the response; a missing Content, Body or
                // headers throws, and the catch below turns that into null.
                return serviceBusResponse.Content.Body.headers.Location;
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Exception occurred in Get Bearer Token " + redirectUrl + " tid=" + tokenID + " " + ex.Message, null);
            }

            return null;
        }

        public static ECommerceGetDataPayloadForTokenAPI ECommerceGetData()
        {
            // Eleven field names are requested from the entitlement service, and the result is
            // wrapped as the payload that CreateTokenForDataSharing posts.
            var ecommerceFields = new List<string>(new string[] { "platform", "product", "taxYear", "alternateCredential", "address", "sku", "targetSKU", "license", "locale", "returnType", "maxUnlocksAvailable" });
            var ecommerceGetData = new ECommerceGetDataPayloadForTokenAPI();
            ecommerceGetData.payload = EntitlementService.Instance.GetECommerceData(ecommerceFields);
            return ecommerceGetData;
        }

        public static string CreateTokenForDataSharing()
        {
            // This tid differs from the one GetURLFromRedirects generates, so the redirect lookup
            // and the POST log different IDs.
            var tokenID = Guid.NewGuid().ToString();
            // Holds the Location target from the redirect lookup, which becomes the POST endpoint
            // unless it is null or empty.
            var url_beforeRedirect = GetURLFromRedirects(Entitled_Token_URL);
            if (string.IsNullOrEmpty(url_beforeRedirect))
            {
                // Only "PreProd", in any letter case, picks the e2e host; any other value or none
                // picks production.
                if (string.Equals(EnvironmentData.GetValue("ICPEnvironment"), "PreProd", StringComparison.OrdinalIgnoreCase))
                {
                    url_beforeRedirect = "https://entitlement-e2e.api.example/v1/entitlement-tokens";
                }
                else
                {
                    url_beforeRedirect = "https://entitlement.api.example/v1/entitled-tokens";
                }
            }
            try
            {
                // The token is checked only when the object is non-null. An empty access_token
                // throws and ends in the catch, which returns null.
                var bearerTokenOjbect = OAuth2.Instance.GetAuthToken();
                if (bearerTokenOjbect != null && string.IsNullOrWhiteSpace(bearerTokenOjbect.access_token))
                {
                    throw new Exception("Empty or null bearer token.");
                }
                var headerTag =
                    new
                    {
                        ContentType = "Content-Type",
                        TID = "intuit_tid",
                        Authorization = "Authorization",
                        Locale = "intuit_locale",
                        IPAddress = "intuit_originatingip"
                    };
                var headers = new JObject
                {
                    {headerTag.ContentType, "application/json"},
                    {headerTag.TID, tokenID},
                    {headerTag.Authorization, string.Format("Bearer {0}", bearerTokenOjbect.access_token)},
                    {headerTag.Locale, "en_US"},
                    {headerTag.IPAddress, GetIPAddress()}
                };
                // Unlike the GET config, this timeout is the string "50".
                var config = new JObject
                {
                    {"endpoint", url_beforeRedirect},
                    {"timeout", "50"}
                };
                //add body to token service   
                var bodyTag =
                    new
                    {
                        Body = "Body"
                    };
                // The e-commerce payload is serialized to a JSON string and stored as the value of
                // Body, so it is nested as text rather than as an object.
                var bodyData = new JObject();
                bodyData.Add(bodyTag.Body, JsonConvert.SerializeObject(ECommerceGetData()));


                // The POST goes through the same bus HTTP service as the GET, this time with the
                // body as a fourth argument.
                string jsonStringResponse = ServiceBus.SyncPost(
                    ServiceConstants.END_POINTS.HttpService.ToString(), headers.ToString(), config.ToString(), bodyData.ToString());

                if (String.IsNullOrWhiteSpace(jsonStringResponse))
                {
                    Log.Error(TAG, "Failure in POST call to URL " + url_beforeRedirect + " tid=" + tokenID, null);
                    return null;
                }

                var serviceBusResponse =
                    JsonConvert.DeserializeObject<ServiceBusResponse>(jsonStringResponse);
                // As in GetURLFromRedirects, a null or non-200 bus response gives null, and the
                // tid is logged.
                if (null == serviceBusResponse || serviceBusResponse.Status != 200)
                {
                    Log.Error(TAG, "POST call not succeeded " + url_beforeRedirect + " tid = " + tokenID, null);
                    return null;
                }

                // The bus wraps the service reply, so its Body.body string is parsed a second
                // time, as the token service response.
                var tokenResponse = JsonConvert.DeserializeObject<TokenServiceResponse>(serviceBusResponse.Content.Body.body);
                if (tokenResponse == null)
                {
                    Log.Error(TAG, "Failure in parsing the response body from URL " + url_beforeRedirect + " tid=" + tokenID, null);
                    return null;
                }

                return tokenResponse.tokenID;
            }
            catch (Exception ex)
            {
                // Every thrown failure, including the empty-token exception above, is logged here
                // with the endpoint and tid, and the method returns null.
                Log.Error(TAG, "Exception occurred in Get Bearer Token " + url_beforeRedirect + " tid=" + tokenID + " " + ex.Message, null);
            }

            return null;
        }
        #endregion



        #region Nested Class

        /// <summary>
        /// Class ConnectivityCheckRequestState.
        /// </summary>
        private class ConnectivityCheckRequestState
        {
            /// <summary>
            /// Written by the response callback on a pool thread and read by IsConnected only after
            /// allDone is set.
            /// </summary>
            public HttpWebRequest request;
            public HttpWebResponse response;

            /// <summary>
            /// Starts unsignalled, is set by the response callback, and is closed by IsConnected.
            /// </summary>
            public ManualResetEvent allDone = new ManualResetEvent(false);
        }


        #endregion
    }
}
