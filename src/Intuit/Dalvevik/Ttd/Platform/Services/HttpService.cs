/*
 * Reads the endpoint and timeout from the options JSON and copies each property of the header JSON
 * onto the request. For any method but GET, it writes the string under the body JSON's "Body" key
 * as UTF-8. Error statuses are read like successes, so their status and body reach the caller. Any
 * exception inside the try ends in a log line and an empty string, which RegistrationService
 * treats as no reply.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Platform.Services
{
    /// <summary>
    /// Sends one HTTP request for the service bus with the given headers, endpoint, timeout and body,
    /// without following redirects, and wraps the reply in the service bus envelope.
    /// </summary>
    public static class HttpService
    {
        private static readonly string TAG = typeof(HttpService).ToString();
        private const int DefaultTimeoutSeconds = 100;

        /// <summary>
        /// Returns {"Status": code, "Content": {"Body": {"body": text, "headers": {"Location": ...}}}},
        /// or an empty string when no response came.
        /// </summary>
        public static string Send(string method, string header, string options, string body)
        {
            // This is parsed outside the try, so options that are not JSON throw to the caller
            // instead of yielding an empty string.
            JObject config = JObject.Parse(options);
            string endpoint = (string)config["endpoint"];
            int timeout;
            // A missing, empty, non-numeric or non-positive timeout falls back to 100 seconds.
            // RegistrationService passes "" and so gets 100, while "30" gives 30 s, or 30000 ms
            // below.
            if (!int.TryParse((string)config["timeout"], out timeout) || timeout <= 0)
            {
                timeout = DefaultTimeoutSeconds;
            }

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(endpoint);
                request.Method = method;
                // Without redirects, a 3xx reply comes back as it is, with its Location header
                // carried in the envelope.
                request.AllowAutoRedirect = false;
                request.Timeout = timeout * 1000;
                request.ReadWriteTimeout = timeout * 1000;
                if (!string.IsNullOrWhiteSpace(header))
                {
                    foreach (var pair in JObject.Parse(header))
                    {
                        SetHeader(request, pair.Key, (string)pair.Value);
                    }
                }

                if (method != "GET")
                {
                    // A body with no "Body" key sends zero bytes with Content-Length 0.
                    string text = string.IsNullOrWhiteSpace(body) ? string.Empty : (string)JObject.Parse(body)["Body"];
                    byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    request.ContentLength = bytes.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }

                HttpWebResponse response;
                // HttpWebRequest throws WebException for 4xx and 5xx replies. Taking the response
                // from the exception lets a 400 refusal reach RegistrationService with its body.
                // Timeouts and connection failures carry no response and fall to the outer catch.
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    response = (HttpWebResponse)ex.Response;
                }

                using (response)
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    var reply = new JObject
                    {
                        { "Status", (int)response.StatusCode },
                        { "Content", new JObject { { "Body", new JObject {
                            { "body", reader.ReadToEnd() },
                            { "headers", new JObject { { "Location", response.Headers["Location"] } } } } } } }
                    };
                    return reply.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.Error(TAG, method + " " + endpoint + " got no response: " + ex.Message);
                return string.Empty;
            }
        }

        private static void SetHeader(HttpWebRequest request, string name, string value)
        {
            // Content-Type and Accept must be set through their properties, because HttpWebRequest
            // refuses them in the Headers collection with ArgumentException.
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                request.ContentType = value;
            }
            else if (string.Equals(name, "Accept", StringComparison.OrdinalIgnoreCase))
            {
                request.Accept = value;
            }
            else
            {
                request.Headers[name] = value;
            }
        }
    }
}
