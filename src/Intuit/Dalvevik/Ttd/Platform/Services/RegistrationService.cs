using System.Net;
using Intuit.Dalvevik.Ttd.Models.Net;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Services.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Platform.Services
{
    /// <summary>
    /// Sends the registration form to the registration server (the endpoint the caller names, else
    /// Endpoint.Registration.URL) and answers a ResponseModel with the server's reply as its details.
    /// </summary>
    public static class RegistrationService
    {
        private static readonly string TAG = typeof(RegistrationService).ToString();
        private static readonly string RegistrationUrlKey = "Endpoint.Registration.URL";

        /// <summary>
        /// form = the form as a JSON object, its Action "process" or "validate"; options = a JSON
        /// object, its "endpoint" the server's address when the caller names one. A form without
        /// ProdFamily or ProdType is not sent.
        /// </summary>
        public static string Post(string form, string options)
        {
            JObject formData = JObject.Parse(form);
            ResponseModel response;
            if (string.IsNullOrEmpty((string)formData["ProdFamily"]))
            {
                response = Answer(ResponseModel.ResponseCode.Failure_NoApplicationshortName, "The form names no product family", null);
            }
            else if (string.IsNullOrEmpty((string)formData["ProdType"]))
            {
                response = Answer(ResponseModel.ResponseCode.Failure_InstallTypeNotFound, "The form names no install type", null);
            }
            else
            {
                string endpoint = string.IsNullOrWhiteSpace(options) ? null : (string)JObject.Parse(options)["endpoint"];
                response = Send(formData, endpoint ?? ConfigurationUtil.GetString(RegistrationUrlKey));
            }
            Log.Info(TAG, formData["Action"] + " answered " + response.Status);
            return JsonConvert.SerializeObject(response, new StringEnumConverter());
        }

        /// <summary>
        /// 200 is Success; the server's MissingInput and InvalidUserInput refusals keep their
        /// names; any other reply travels as its HTTP status, no reply as 503.
        /// </summary>
        private static ResponseModel Send(JObject formData, string endpoint)
        {
            string reply = HttpService.Send("POST", new JObject { { "Content-Type", "application/json" } }.ToString(),
                new JObject { { "endpoint", endpoint }, { "timeout", "" } }.ToString(),
                new JObject { { "Body", formData.ToString() } }.ToString());
            if (string.IsNullOrEmpty(reply))
            {
                return Answer((ResponseModel.ResponseCode)HttpStatusCode.ServiceUnavailable, "No reply from the registration server", null);
            }

            ServiceBusResponse envelope = JsonConvert.DeserializeObject<ServiceBusResponse>(reply);
            string body = envelope.Content.Body.body;
            if (envelope.Status == (int)HttpStatusCode.OK)
            {
                return Answer(ResponseModel.ResponseCode.Success, "Success", body);
            }
            if (envelope.Status == (int)HttpStatusCode.BadRequest)
            {
                JObject refusal = JObject.Parse(body);
                switch ((string)refusal["error"])
                {
                    case "MissingInput":
                        return Answer(ResponseModel.ResponseCode.Failure_MissingInput, (string)refusal["message"], body);
                    case "InvalidUserInput":
                        return Answer(ResponseModel.ResponseCode.Failure_InvalidUserInput, (string)refusal["message"], body);
                }
            }
            return Answer((ResponseModel.ResponseCode)envelope.Status, "The registration server answered " + envelope.Status, body);
        }

        private static ResponseModel Answer(ResponseModel.ResponseCode status, string message, string details)
        {
            return new ResponseModel { Status = status, Message = message, Content = new ResponseModel.ResponseContent { Details = details } };
        }
    }
}
