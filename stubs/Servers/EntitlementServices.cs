// Stand-in for the remote entitlement services: the entitlement token service (needs a bearer token the
// sign-in stand-in issued, returns a new token id) and the entitled-products licence server, which
// always refuses. Plain code; every reply is computed from the request.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    internal sealed class EntitlementServices
    {
        public const string EntitlementTokensPath = "/v1/entitlement-tokens";
        public const string EntitledProductsPath = "/v1/entitled-products";
        public const string EntitledProductActivationsPath = "/v1/entitled-product-activations";

        private readonly SignInService signIn;

        public EntitlementServices(SignInService signIn)
        {
            this.signIn = signIn;
        }

        /// <summary>POST /v1/entitlement-tokens, Bearer, body {"payload": {...}}: {"tokenID": new guid, "payload": echoed}.</summary>
        public Reply CreateToken(Request request)
        {
            var refused = CheckBearer(request);
            if (refused != null)
            {
                return refused;
            }

            JObject body;
            try
            {
                body = JsonText.Parse(request.Body) as JObject;
            }
            catch (JsonException ex)
            {
                return Errors(400, "INVALID_REQUEST", "Body is not JSON: " + ex.Message);
            }
            if (body == null)
            {
                return Errors(400, "INVALID_REQUEST", "Body must be a JSON object with a payload");
            }
            var payload = body["payload"] as JObject;
            if (payload == null)
            {
                return Errors(400, "INVALID_REQUEST", "payload must be a JSON object");
            }

            return Reply.Json(200, new JObject { { "tokenID", Guid.NewGuid().ToString() }, { "payload", payload } });
        }

        /// <summary>GET /v1/entitled-products and /v1/entitled-product-activations: the licence server never grants.</summary>
        public Reply Refuse(Request request)
        {
            var refused = CheckBearer(request);
            if (refused != null)
            {
                return refused;
            }

            var licence = request.Header("x-intuit-icp-license-id");
            var credential = request.Query["alternateEntitlementCredential"];
            var what = request.Path == EntitledProductActivationsPath ? "product activations" : "products";
            var message = "No entitled " + what + (string.IsNullOrWhiteSpace(licence) ? " (no licence id given)" : " for licence '" + licence + "'")
                + (string.IsNullOrEmpty(credential) ? "" : " and credential '" + credential + "'");
            return Errors(403, "NOT_ENTITLED", message);
        }

        /// <summary>Null when the request carries a bearer token from the sign-in stand-in, else the 401 reply.</summary>
        private Reply CheckBearer(Request request)
        {
            return signIn.IsIssuedBearer(request.Header("Authorization"))
                ? null
                : Errors(401, "UNAUTHORIZED", "A bearer token issued by the sign-in service is required");
        }

        private static Reply Errors(int status, string code, string message)
        {
            return Reply.Json(status, new JObject
            {
                { "errors", new JArray { new JObject { { "code", code }, { "message", message } } } },
            });
        }
    }
}
