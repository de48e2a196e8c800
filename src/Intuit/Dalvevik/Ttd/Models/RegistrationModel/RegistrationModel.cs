namespace Intuit.Dalvevik.Ttd.Models.RegistrationModel
{
    /// <summary>
    /// The registration page's data as the page sends it,
    /// {"PersonalInfo":{"RegistrationInfo":{..., "PurchaseDetails":{...}}}}, kept for the process
    /// together with what the registration server assigned.
    /// </summary>
    public class RegistrationModel
    {
        /// <summary>
        /// The data of the last registration or validation sent.
        /// </summary>
        public static RegistrationData Data { get; set; }

        public class RegistrationData
        {
            public PersonalInfo PersonalInfo { get; set; }
        }

        public class PersonalInfo
        {
            public RegistrationInfo RegistrationInfo { get; set; }
        }

        public class RegistrationInfo
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string AddressLine1 { get; set; }
            public string AddressLine2 { get; set; }
            public string City { get; set; }
            public string Province { get; set; }
            /// <summary>
            /// Two-letter country code, e.g. "CA", "GB" or "US".
            /// </summary>
            public string Country { get; set; }
            public string CanadaZipCode { get; set; }
            public string NonCanadaZipCode { get; set; }
            public string CanUSPhoneNumber { get; set; }
            public string NonCanUSPhoneNumber { get; set; }
            public string Email { get; set; }
            public PurchaseDetails PurchaseDetails { get; set; }
            public string AddressValidationStatus { get; set; }
            public string AddressValidationDate { get; set; }
            public string EmailValidationStatus { get; set; }
            public string EmailValidationDate { get; set; }
            /// <summary>
            /// Assigned by the registration server.
            /// </summary>
            public string RegistrationId { get; set; }
            public string RegisteredDate { get; set; }
            public string CustomerNumber { get; set; }
        }

        public class PurchaseDetails
        {
            public string PurchaseMonth { get; set; }
            public string UsageYears { get; set; }
            public string PurchasePlace { get; set; }
        }
    }
}
