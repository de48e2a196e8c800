/*
 * Names whether views run at design time, debug time or run time.
 */
namespace Intuit.Dalvevik.Ttd.Views
{
    public enum ViewExecutionContext
    {
        DesignTime,
        DebugTime,
        RunTime
    }
}
