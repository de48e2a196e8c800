namespace Intuit.Dalvevik.Ttd.Models.Oauth
{
    /// <summary>
    /// Reply of the sign-in service's bearer token request.
    /// </summary>
    public class BearerTokenResponse
    {
        public string access_token { get; set; }

        public string token_type { get; set; }

        public int expires_in { get; set; }
    }
}
