using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Models.ECommerce
{
    /// <summary>
    /// The e-commerce fields as the entitlement token service hands them back.
    /// </summary>
    public class ECommerceGetDataResponse : Dictionary<string, object>
    {
    }
}
