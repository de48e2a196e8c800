using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Ttd.Models.ECommerce
{
    /// <summary>
    /// Reply of the entitled-products service: the products the licence is entitled to, or the
    /// errors of a refusal, in which case no product is listed.
    /// </summary>
    public class EntitledProductsResponse
    {
        public List<JObject> entitledProducts { get; set; }

        public List<JObject> errors { get; set; }
    }
}
