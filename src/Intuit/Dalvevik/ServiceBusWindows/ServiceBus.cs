using System;
using Intuit.Dalvevik.Ttd.Platform.Services;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    /// <summary>
    /// In-process service bus: hands each request to the platform service named by the endpoint and
    /// returns that service's JSON reply. The navigation, topic and registration services take their
    /// request in the header argument, a navigation PUT in the body.
    /// </summary>
    public static class ServiceBus
    {
        public static string SyncGet(string endpoint, string header, string options)
        {
            return Dispatch(endpoint, "GET", header, options, null);
        }

        public static string SyncPost(string endpoint, string header, string options, string body)
        {
            return Dispatch(endpoint, "POST", header, options, body);
        }

        public static string SyncPut(string endpoint, string header, string options, string body)
        {
            return Dispatch(endpoint, "PUT", header, options, body);
        }

        private static string Dispatch(string endpoint, string method, string header, string options, string body)
        {
            ServiceConstants.END_POINTS service;
            if (!Enum.TryParse(endpoint, out service))
            {
                throw new ArgumentException("Unknown service bus endpoint - " + endpoint);
            }

            switch (service)
            {
                case ServiceConstants.END_POINTS.HttpService:
                    return HttpService.Send(method, header, options, body);
                case ServiceConstants.END_POINTS.NavigationService:
                    return method == "PUT" ? NavigationService.Put(body) : NavigationService.Get(header);
                case ServiceConstants.END_POINTS.FuegoService:
                    return FuegoService.Get(header);
                case ServiceConstants.END_POINTS.RegistrationService:
                    return RegistrationService.Post(header, options);
                default:
                    throw new ArgumentException("Unknown service bus endpoint - " + endpoint);
            }
        }
    }
}
