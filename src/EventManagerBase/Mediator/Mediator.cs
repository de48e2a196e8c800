namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    /// <summary>
    /// The mediator keys. Each value is the key's own dotted name as subscribers write it, so a
    /// subscription with the literal name and a publish with the constant meet.
    /// </summary>
    public static class Mediator
    {
        private const string Prefix = "Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.";

        /// <summary>
        /// Keys of the event mediator.
        /// </summary>
        public static class Events
        {
            public const string StartProgress = Prefix + "Events.StartProgress";
            public const string EndProgress = Prefix + "Events.EndProgress";
            public const string UpdateProgress = Prefix + "Events.UpdateProgress";
            public const string ExitCode = Prefix + "Events.ExitCode";

            public static class Navigate
            {
                public const string NavigateAction = Prefix + "Events.Navigate.NavigateAction";
                public const string NavigateBack = Prefix + "Events.Navigate.NavigateBack";
                public const string NavigateError = Prefix + "Events.Navigate.NavigateError";
            }

            public static class FuegoPlayer
            {
                public const string FuegoPlayerLoaded = Prefix + "Events.FuegoPlayer.FuegoPlayerLoaded";
            }
        }

        /// <summary>
        /// Keys of the command mediator.
        /// </summary>
        public static class Commands
        {
            public const string ShutdownApplication = Prefix + "Commands.ShutdownApplication";
        }
    }
}
