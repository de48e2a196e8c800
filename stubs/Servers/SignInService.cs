// Stand-in for the remote sign-in (OAuth2) service: issues client credentials and bearer tokens of its
// own and checks them. Plain code; every reply is computed from the request.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Servers
{
    internal sealed class SignInService
    {
        public const string ClientsPath = "/oauth2/v1/clients";
        public const string BearerPath = "/oauth2/v1/tokens/bearer";

        private readonly object gate = new object();
        private readonly Dictionary<string, string> clientSecrets = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly HashSet<string> tokens = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>POST /oauth2/v1/clients, form x_app_token=..&amp;x_client_context=..: a new client id and secret.</summary>
        public Reply ActivateClient(Request request)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(request.Body);
            foreach (var key in new[] { "x_app_token", "x_client_context" })
            {
                if (string.IsNullOrWhiteSpace(form[key]))
                {
                    return OAuthError(400, "invalid_request", key + " is required");
                }
            }

            string id = RandomText(16);
            string secret = RandomText(32);
            lock (gate)
            {
                clientSecrets[id] = secret;
            }
            return Reply.Json(200, new JObject { { "client_id", id }, { "client_secret", secret } });
        }

        /// <summary>POST /oauth2/v1/tokens/bearer, Basic id:secret, grant_type=client_credentials: a new access token.</summary>
        public Reply IssueBearerToken(Request request)
        {
            if (!IsIssuedClient(SchemeValue(request.Header("Authorization"), "Basic")))
            {
                return OAuthError(401, "invalid_client", "Client authentication failed");
            }

            string grant = HttpUtility.ParseQueryString(request.Body)["grant_type"];
            if (grant != "client_credentials")
            {
                return OAuthError(400, "unsupported_grant_type", "grant_type '" + grant + "' is not supported; use client_credentials");
            }

            string accessToken = RandomText(32);
            lock (gate)
            {
                tokens.Add(accessToken);
            }
            return Reply.Json(200, new JObject { { "access_token", accessToken }, { "token_type", "bearer" }, { "expires_in", 3600 } });
        }

        /// <summary>True when the Authorization header is "Bearer &lt;token&gt;" with a token this service issued.</summary>
        public bool IsIssuedBearer(string authorization)
        {
            string token = SchemeValue(authorization, "Bearer");
            lock (gate)
            {
                return token != null && tokens.Contains(token);
            }
        }

        /// <summary>True for "base64(id:secret)" of a client this service issued.</summary>
        private bool IsIssuedClient(string encoded)
        {
            string decoded;
            try
            {
                decoded = Encoding.UTF8.GetString(Convert.FromBase64String(encoded ?? string.Empty));
            }
            catch (FormatException)
            {
                return false;
            }
            int colon = decoded.IndexOf(':');
            string secret;
            lock (gate)
            {
                return colon > 0 && clientSecrets.TryGetValue(decoded.Substring(0, colon), out secret) && secret == decoded.Substring(colon + 1);
            }
        }

        /// <summary>The value after "&lt;scheme&gt; " in an Authorization header, else null.</summary>
        private static string SchemeValue(string authorization, string scheme)
        {
            return authorization != null && authorization.StartsWith(scheme + " ", StringComparison.OrdinalIgnoreCase)
                ? authorization.Substring(scheme.Length + 1).Trim()
                : null;
        }

        private static Reply OAuthError(int status, string error, string description)
        {
            return Reply.Json(status, new JObject { { "error", error }, { "error_description", description } });
        }

        /// <summary>Random URL-safe text from the given number of random bytes.</summary>
        private static string RandomText(int bytes)
        {
            var buffer = new byte[bytes];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            return Convert.ToBase64String(buffer).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
