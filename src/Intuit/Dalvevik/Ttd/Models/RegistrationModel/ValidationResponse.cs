namespace Intuit.Dalvevik.Ttd.Models.RegistrationModel
{
    /// <summary>
    /// The registration server's reply to "validate": the normalised address and the validation
    /// statuses and dates.
    /// </summary>
    public class ValidationResponse
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Postal { get; set; }
        public string AddressValidationStatus { get; set; }
        public string AddressValidationDate { get; set; }
        public string EmailValidationStatus { get; set; }
        public string EmailValidationDate { get; set; }
    }
}
