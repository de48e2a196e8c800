/*
 * JSON model that pairs a token id with its commerce data payload.
 */
using Intuit.Dalvevik.Ttd.Models.ECommerce;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Ttd.Views.ECommerce
{
    [JsonObject]
    public class TokenServiceResponse
    {
        public string tokenID { get; set; }

        public ECommerceGetDataResponse payload { get; set; }
    }
}
