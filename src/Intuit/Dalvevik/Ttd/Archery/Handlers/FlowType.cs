/*
 * Distinguishes the two kinds of flow that handlers can run.
 */
namespace Intuit.Dalvevik.Ttd.Archery.Handlers
{
    public enum FlowType
    {
        Fuego,
        Native
    }
}
