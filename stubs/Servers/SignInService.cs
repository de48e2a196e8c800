// Stand-in for the remote sign-in (OAuth2) service: issues client credentials and bearer tokens of its
// own and checks them. Plain code; every reply is computed from the request.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Servers
{
    internal sealed class SignInService
    {
        public const string ClientsPath = "/oauth2/v1/clients";
        public const string BearerPath = "/oauth2/v1/tokens/bearer";
        public const int TokenLifetimeSeconds = 3600;

        private sealed class Client
        {
            public string Secret;
            public string AppToken;
            public string Context;
        }

        private sealed class Token
        {
            public string ClientId;
            public DateTime ExpiresUtc;
        }

        private readonly object gate = new object();
        private readonly Dictionary<string, Client> clients = new Dictionary<string, Client>(StringComparer.Ordinal);
        private readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>(StringComparer.Ordinal);

        /// <summary>POST /oauth2/v1/clients, form x_app_token=..&amp;x_client_context=..: a new client id and secret.</summary>
        public Reply ActivateClient(Request request)
        {
            var form = ParseForm(request.Body);
            foreach (var key in new[] { "x_app_token", "x_client_context" })
            {
                string value;
                if (!form.TryGetValue(key, out value) || string.IsNullOrWhiteSpace(value))
                {
                    return OAuthError(400, "invalid_request", key + " is required");
                }
            }

            var id = RandomText(16);
            var client = new Client { Secret = RandomText(32), AppToken = form["x_app_token"], Context = form["x_client_context"] };
            lock (gate)
            {
                clients[id] = client;
            }
            return Reply.Json(200, new JObject { { "client_id", id }, { "client_secret", client.Secret } });
        }

        /// <summary>POST /oauth2/v1/tokens/bearer, Basic id:secret, grant_type=client_credentials: a new access token.</summary>
        public Reply IssueBearerToken(Request request)
        {
            var clientId = Authenticate(request.Header("Authorization"));
            if (clientId == null)
            {
                return OAuthError(401, "invalid_client", "Client authentication failed").With("WWW-Authenticate", "Basic realm=\"oauth2\"");
            }

            string grant;
            ParseForm(request.Body).TryGetValue("grant_type", out grant);
            if (string.IsNullOrWhiteSpace(grant))
            {
                return OAuthError(400, "invalid_request", "grant_type is required");
            }
            if (grant != "client_credentials")
            {
                return OAuthError(400, "unsupported_grant_type", "grant_type '" + grant + "' is not supported; use client_credentials");
            }

            var accessToken = RandomText(32);
            lock (gate)
            {
                tokens[accessToken] = new Token { ClientId = clientId, ExpiresUtc = DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds) };
            }
            return Reply.Json(200, new JObject
            {
                { "access_token", accessToken },
                { "token_type", "bearer" },
                { "expires_in", TokenLifetimeSeconds },
            });
        }

        /// <summary>True when the Authorization header is "Bearer &lt;token&gt;" with a live token this service issued.</summary>
        public bool IsIssuedBearer(string authorization)
        {
            var token = SchemeValue(authorization, "Bearer");
            if (string.IsNullOrEmpty(token))
            {
                return false;
            }
            lock (gate)
            {
                Token issued;
                return tokens.TryGetValue(token, out issued) && issued.ExpiresUtc > DateTime.UtcNow;
            }
        }

        /// <summary>The client id for a valid "Basic base64(id:secret)", else null.</summary>
        private string Authenticate(string authorization)
        {
            var encoded = SchemeValue(authorization, "Basic");
            if (string.IsNullOrEmpty(encoded))
            {
                return null;
            }
            string decoded;
            try
            {
                decoded = Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
            }
            catch (FormatException)
            {
                return null;
            }
            var colon = decoded.IndexOf(':');
            if (colon < 0)
            {
                return null;
            }
            var id = decoded.Substring(0, colon);
            var secret = decoded.Substring(colon + 1);
            lock (gate)
            {
                Client client;
                return clients.TryGetValue(id, out client) && client.Secret == secret ? id : null;
            }
        }

        private static string SchemeValue(string authorization, string scheme)
        {
            if (authorization == null)
            {
                return null;
            }
            authorization = authorization.Trim();
            if (authorization.Length <= scheme.Length || !authorization.StartsWith(scheme + " ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return authorization.Substring(scheme.Length).Trim();
        }

        /// <summary>application/x-www-form-urlencoded body; the first value of a repeated key wins.</summary>
        private static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var pair in (body ?? "").Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                var eq = pair.IndexOf('=');
                var key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                var value = eq < 0 ? "" : Decode(pair.Substring(eq + 1));
                if (!form.ContainsKey(key))
                {
                    form[key] = value;
                }
            }
            return form;
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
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
