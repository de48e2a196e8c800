// Stand-in for the embedded-browser library: event arguments of the browser controls and of the script-object repository.
using System;

namespace CefSharp
{
    /// <summary>A load failed.</summary>
    public class LoadErrorEventArgs : EventArgs
    {
        /// <summary>Creates the arguments of a failed load.</summary>
        public LoadErrorEventArgs(IBrowser browser, IFrame frame, CefErrorCode errorCode, string errorText)
        {
            Browser = browser;
            Frame = frame;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        /// <summary>The browser.</summary>
        public IBrowser Browser { get; }

        /// <summary>The frame that failed.</summary>
        public IFrame Frame { get; }

        /// <summary>The network error.</summary>
        public CefErrorCode ErrorCode { get; }

        /// <summary>The error text.</summary>
        public string ErrorText { get; }
    }

    /// <summary>Loading started or stopped.</summary>
    public class LoadingStateChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments of a loading change.</summary>
        public LoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        /// <summary>Whether the browser is now loading.</summary>
        public bool IsLoading { get; }
    }

    /// <summary>A frame finished loading.</summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
        /// <summary>Creates the arguments of a finished frame load.</summary>
        public FrameLoadEndEventArgs(IFrame frame)
        {
            Frame = frame;
        }

        /// <summary>The frame.</summary>
        public IFrame Frame { get; }
    }
}

namespace CefSharp.Event
{
    /// <summary>A page asks for an object nothing is registered under yet.</summary>
    public class JavascriptBindingEventArgs : EventArgs
    {
        /// <summary>Creates the arguments of a request for <paramref name="objectName"/>.</summary>
        public JavascriptBindingEventArgs(IJavascriptObjectRepository objectRepository, string objectName)
        {
            ObjectRepository = objectRepository;
            ObjectName = objectName;
        }

        /// <summary>The repository to register the object in.</summary>
        public IJavascriptObjectRepository ObjectRepository { get; }

        /// <summary>The name asked for.</summary>
        public string ObjectName { get; }
    }

    /// <summary>An object has been bound into a page.</summary>
    public class JavascriptBindingCompleteEventArgs : EventArgs
    {
        /// <summary>Creates the arguments of a completed binding of <paramref name="objectName"/>.</summary>
        public JavascriptBindingCompleteEventArgs(IJavascriptObjectRepository objectRepository, string objectName)
        {
            ObjectRepository = objectRepository;
            ObjectName = objectName;
        }

        /// <summary>The repository the object came from.</summary>
        public IJavascriptObjectRepository ObjectRepository { get; }

        /// <summary>The name the object was bound under.</summary>
        public string ObjectName { get; }
    }
}
