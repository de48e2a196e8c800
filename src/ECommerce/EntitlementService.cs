using System.Collections.Generic;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.Util;

namespace Intuit.Dalvevik.Ttd.Views.ECommerce
{
    /// <summary>
    /// Gives the purchase and token pages the e-commerce fields they ask for, computed from the
    /// launch data.
    /// </summary>
    public sealed class EntitlementService
    {
        private static readonly EntitlementService _instance = new EntitlementService();

        public static EntitlementService Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// The return the purchase is made for, when the host names one.
        /// </summary>
        public string ReturnID { get; set; }

        private EntitlementService()
        {
        }

        /// <summary>
        /// Returns each requested field with its value; a field the launch data does not hold is
        /// given as null.
        /// </summary>
        public Dictionary<string, object> GetECommerceData(List<string> fields)
        {
            var data = new Dictionary<string, object>();
            foreach (string field in fields)
            {
                data[field] = GetField(field);
            }
            return data;
        }

        private object GetField(string field)
        {
            switch (field)
            {
                case "platform": return EnvironmentData.GetValue("Platform");
                case "product": return EnvironmentData.GetValue("ApplicationShortName");
                case "taxYear": return EnvironmentData.GetValue("TAX_YEAR");
                case "alternateCredential": return EnvironmentData.GetValue("MachineCode");
                case "address": return NetworkUtility.GetIPAddress();
                case "sku": return EnvironmentData.GetValue("PRODSKU");
                case "targetSKU": return EnvironmentData.GetValue("PRODUFSKU");
                case "license": return EnvironmentData.GetValue("License");
                case "locale": return (EnvironmentData.GetValue("PRODLANG") ?? string.Empty).ToLower() + "-" + EnvironmentData.GetValue("PRODCOUNTRY");
                case "returnID": return ReturnID;
                default: return null;
            }
        }
    }
}
