using Autofac;
using Intuit.Dalvevik.Ttd.Interop;
using Intuit.Dalvevik.Ttd.Platform.Services.Interfaces;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Platform.Services.Container
{
    /// <summary>
    /// Holds the container the application resolves its platform services from.
    /// </summary>
    public static class ServicesContainer
    {
        private static readonly string TAG = typeof(ServicesContainer).ToString();

        /// <summary>
        /// Null before Initialize and after Destroy.
        /// </summary>
        public static IContainer Ioc { get; private set; }

        /// <summary>
        /// Builds a new container with one analytics service for the application's life.
        /// </summary>
        public static void Initialize(ServiceContext context)
        {
            Log.Info(TAG, "Initializing services, base directory " + context.BaseDirectory);
            var builder = new ContainerBuilder();
            builder.RegisterType<AnalyticsService>().As<IAnalytics>().SingleInstance();
            Ioc = builder.Build();
        }

        public static void Destroy()
        {
            if (Ioc != null)
            {
                Ioc.Dispose();
                Ioc = null;
                Log.Info(TAG, "Services destroyed");
            }
        }
    }
}
