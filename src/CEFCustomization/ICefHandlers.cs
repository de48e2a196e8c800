/*
 * Contract for reacting to browser resource loads and render process terminations, with results
 * returned through a callback.
 */
using System;
using CefSharp;

namespace Intuit.Dalvevik.Ttd.Views.CEFCustomization
{
    /// <summary>
    ///  Handlers for the embedded browser
    /// </summary>
    public interface ICefHandlers
    {
        void OnBeforeResourceLoad(IRequest request, Action<bool> callback);

        void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status);
    }
}
