namespace Intuit.Dalvevik.Ttd.Models.Navigation
{
    /// <summary>
    /// Navigation actions of the interview flow. The member names travel on the wire: they are the
    /// "action" sent to the navigation service and, prefixed with "on", the uiAction keys of a screen.
    /// </summary>
    public enum FlowAction
    {
        RESET,
        START,
        MOVE,
        Next,
        Back,
        Error,
        Last
    }
}
