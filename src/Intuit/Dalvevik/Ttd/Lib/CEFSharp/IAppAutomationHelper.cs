namespace Intuit.Dalvevik.Ttd.Lib.CEFSharp
{
    /// <summary>
    /// Lets an automation tool watch the application while a web step is shown.
    /// </summary>
    public interface IAppAutomationHelper
    {
        void StartMonitoring();

        void StopMonitoring();
    }
}
