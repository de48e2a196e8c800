namespace Intuit.Dalvevik.Ttd.Models.Oauth
{
    /// <summary>
    /// Reply of the sign-in service's client activation: the client's Basic credentials.
    /// </summary>
    public class ActivateClientResponse
    {
        public string client_id { get; set; }

        public string client_secret { get; set; }
    }
}
