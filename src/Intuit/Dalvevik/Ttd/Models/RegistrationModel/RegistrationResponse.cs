namespace Intuit.Dalvevik.Ttd.Models.RegistrationModel
{
    /// <summary>
    /// The registration server's reply to "process": what it assigned to the registration.
    /// </summary>
    public class RegistrationResponse
    {
        public string RegistrationId { get; set; }
        public string RegistrationDate { get; set; }
        public string CustomerNumber { get; set; }
    }
}
