using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Models.ECommerce
{
    /// <summary>
    /// Body of the entitlement token request: the e-commerce fields to share.
    /// </summary>
    public class ECommerceGetDataPayloadForTokenAPI
    {
        public Dictionary<string, object> payload { get; set; }
    }
}
