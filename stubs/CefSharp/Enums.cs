// Stand-in for the embedded-browser library: the enumerations the program's files name.
namespace CefSharp
{
    /// <summary>What a handler tells the engine to do with a request.</summary>
    public enum CefReturnValue
    {
        /// <summary>Cancel the request.</summary>
        Cancel = 0,

        /// <summary>Continue at once.</summary>
        Continue = 1,

        /// <summary>Continue later, when the handler calls its callback.</summary>
        ContinueAsync = 2
    }

    /// <summary>Why a render process ended.</summary>
    public enum CefTerminationStatus
    {
        /// <summary>Non-zero exit status.</summary>
        AbnormalTermination = 0,

        /// <summary>Killed (signal or task manager).</summary>
        ProcessWasKilled = 1,

        /// <summary>Crashed.</summary>
        ProcessCrashed = 2
    }

    /// <summary>A tri-state setting.</summary>
    public enum CefState
    {
        /// <summary>Use the default.</summary>
        Default = 0,

        /// <summary>On.</summary>
        Enabled = 1,

        /// <summary>Off.</summary>
        Disabled = 2
    }

    /// <summary>Network error codes reported by a failed load (the network stack's negative codes).</summary>
    public enum CefErrorCode
    {
        /// <summary>No error.</summary>
        None = 0,

        /// <summary>The request was aborted (for example by a new navigation).</summary>
        Aborted = -3,

        /// <summary>The operation timed out.</summary>
        TimedOut = -7,

        /// <summary>The network changed.</summary>
        NetworkChanged = -21,

        /// <summary>The connection was closed.</summary>
        ConnectionClosed = -100,

        /// <summary>The connection was reset.</summary>
        ConnectionReset = -101,

        /// <summary>The host name could not be resolved.</summary>
        NameNotResolved = -105,

        /// <summary>The machine is offline.</summary>
        InternetDisconnected = -106,

        /// <summary>The tunnel connection failed.</summary>
        TunnelConnectionFailed = -111,

        /// <summary>The connection attempt timed out.</summary>
        ConnectionTimedOut = -118,

        /// <summary>The proxy connection failed.</summary>
        ProxyConnectionFailed = -130,

        /// <summary>Name resolution failed.</summary>
        NameResolutionFailed = -137,

        /// <summary>Network access was denied.</summary>
        NetworkAccessDenied = -138,

        /// <summary>The server sent no data.</summary>
        EmptyResponse = -324,

        /// <summary>Network I/O is suspended.</summary>
        NetworkIoSuspended = -331
    }

    /// <summary>Where a new page was asked to open.</summary>
    public enum WindowOpenDisposition
    {
        /// <summary>Unknown.</summary>
        Unknown = 0,

        /// <summary>The current tab.</summary>
        CurrentTab = 1,

        /// <summary>A new pop-up.</summary>
        NewPopup = 2,

        /// <summary>A new window.</summary>
        NewWindow = 3
    }

    /// <summary>How a resource request ended.</summary>
    public enum UrlRequestStatus
    {
        /// <summary>Unknown.</summary>
        Unknown = 0,

        /// <summary>Succeeded.</summary>
        Success = 1,

        /// <summary>Still pending.</summary>
        IoPending = 2,

        /// <summary>Cancelled.</summary>
        Canceled = 3,

        /// <summary>Failed.</summary>
        Failed = 4
    }

    /// <summary>A context-menu command id.</summary>
    public enum CefMenuCommand
    {
        /// <summary>No command.</summary>
        NotFound = -1
    }

    /// <summary>Modifier flags of an input event.</summary>
    [System.Flags]
    public enum CefEventFlags
    {
        /// <summary>No modifier.</summary>
        None = 0
    }
}
