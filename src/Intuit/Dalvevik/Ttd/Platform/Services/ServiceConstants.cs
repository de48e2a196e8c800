namespace Intuit.Dalvevik.Ttd.Platform.Services
{
    /// <summary>
    /// Names under which the service bus dispatches requests to the platform services.
    /// </summary>
    public static class ServiceConstants
    {
        public enum END_POINTS
        {
            HttpService,
            NavigationService,
            FuegoService,
            RegistrationService
        }
    }
}
