namespace Intuit.AppShell.Native.ResponseModel
{
    /// <summary>
    /// A request from a page hosted in a dialog; for a data request the payload is a Data.
    /// </summary>
    public class SandBoxResponse
    {
        public object payload { get; set; }
    }
}
