using System;
using Intuit.Dalvevik.Ttd.Models.Navigation;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs
{
    /// <summary>
    /// Arguments of the NavigateAction event: the flow action to navigate with.
    /// </summary>
    public class NavigateEventArgs : EventArgs
    {
        public NavigateEventArgs(FlowAction navigateAction)
        {
            NavigateAction = navigateAction;
        }

        public FlowAction NavigateAction { get; private set; }
    }
}
