// Stand-in for the remote registration server: checks the form for real (required fields, e-mail form,
// CA and US postal code forms), normalises the address on "validate" and assigns registration ids and
// customer numbers on "process", kept in memory and read back by id. Plain code; every reply is computed
// from the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    internal sealed class RegistrationServer
    {
        public const string RegistrationPath = "/registration";

        private static readonly string[] Required = { "FNAME", "LNAME", "ADDRESS1", "CITY", "COUNTRY", "EMAIL" };
        private static readonly Regex Email = new Regex(@"^[^@\s]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)*\.[A-Za-z]{2,}$");
        private static readonly Regex CanadaPostal = new Regex(@"^([A-Za-z][0-9][A-Za-z]) ?([0-9][A-Za-z][0-9])$");
        private static readonly Regex UsPostal = new Regex(@"^[0-9]{5}(-[0-9]{4})?$");

        private readonly object gate = new object();
        private readonly List<JObject> registrations = new List<JObject>();

        /// <summary>POST /registration with the form as a JSON object; Action "validate" or "process".</summary>
        public Reply Handle(Request request)
        {
            JObject form;
            try
            {
                form = JsonText.Parse(request.Body) as JObject;
            }
            catch (JsonException ex)
            {
                return Refuse("InvalidRequest", null, "Body is not JSON: " + ex.Message);
            }
            if (form == null)
            {
                return Refuse("InvalidRequest", null, "Body must be a JSON object holding the form");
            }

            var action = Field(form, "Action");
            if (string.IsNullOrWhiteSpace(action))
            {
                return Refuse("MissingInput", "Action", "Action is required");
            }
            if (action != "process" && action != "validate")
            {
                return Refuse("InvalidUserInput", "Action", "Action '" + action + "' is neither process nor validate");
            }

            foreach (var key in Required)
            {
                if (string.IsNullOrWhiteSpace(Field(form, key)))
                {
                    return Refuse("MissingInput", key, key + " is required");
                }
            }

            var email = Field(form, "EMAIL").Trim();
            if (!Email.IsMatch(email))
            {
                return Refuse("InvalidUserInput", "EMAIL", "'" + email + "' is not an e-mail address");
            }

            var country = Field(form, "COUNTRY").Trim().ToUpperInvariant();
            var postal = (Field(form, "POSTAL") ?? "").Trim();
            if (country == "CA" || country == "US")
            {
                if (postal.Length == 0)
                {
                    return Refuse("MissingInput", "POSTAL", "POSTAL is required for " + country);
                }
                var match = country == "CA" ? CanadaPostal.Match(postal) : UsPostal.Match(postal);
                if (!match.Success)
                {
                    var shape = country == "CA" ? "A1A 1A1" : "12345 or 12345-6789";
                    return Refuse("InvalidUserInput", "POSTAL", "'" + postal + "' is not a " + country + " postal code (" + shape + ")");
                }
                postal = country == "CA" ? match.Groups[1].Value + " " + match.Groups[2].Value : postal;
            }
            postal = postal.ToUpperInvariant();

            return action == "validate" ? Validate(form, postal) : Process(form, postal);
        }

        /// <summary>GET /registration/&lt;RegistrationId&gt;: the form as registered, with what was assigned.</summary>
        public Reply Find(string registrationId)
        {
            lock (gate)
            {
                var stored = registrations.Find(r => (string)r["RegistrationId"] == registrationId);
                return stored != null
                    ? Reply.Json(200, stored.DeepClone())
                    : Reply.Error(404, "UnknownRegistration", "No registration '" + registrationId + "'");
            }
        }

        private static Reply Validate(JObject form, string postal)
        {
            var now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            return Reply.Json(200, new JObject
            {
                { "AddressLine1", Field(form, "ADDRESS1").Trim() },
                { "AddressLine2", (Field(form, "ADDRESS2") ?? "").Trim() },
                { "City", Field(form, "CITY").Trim() },
                { "Postal", postal },
                { "AddressValidationStatus", "VALID" },
                { "AddressValidationDate", now },
                { "EmailValidationStatus", "VALID" },
                { "EmailValidationDate", now },
            });
        }

        private Reply Process(JObject form, string postal)
        {
            var stored = (JObject)form.DeepClone();
            stored["POSTAL"] = postal;
            stored["RegistrationDate"] = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            lock (gate)
            {
                registrations.Add(stored);
                stored["RegistrationId"] = "REG-" + registrations.Count.ToString("D6", CultureInfo.InvariantCulture);
                stored["CustomerNumber"] = (40000000 + registrations.Count).ToString(CultureInfo.InvariantCulture);
            }
            return Reply.Json(200, new JObject
            {
                { "RegistrationId", stored["RegistrationId"] },
                { "RegistrationDate", stored["RegistrationDate"] },
                { "CustomerNumber", stored["CustomerNumber"] },
            });
        }

        /// <summary>The form value as text; null when absent or JSON null.</summary>
        private static string Field(JObject form, string key)
        {
            var token = form[key];
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            var value = token as JValue;
            return value != null ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
        }

        private static Reply Refuse(string error, string field, string message)
        {
            return Reply.Json(400, new JObject { { "error", error }, { "field", field }, { "message", message } });
        }
    }
}
