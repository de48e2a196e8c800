/*
 * Contract exposing a settable language and a way to get a context.
 */
namespace Intuit.Dalvevik.Ttd.Views.Context
{
    public interface IContext
    {
        string Language { get; set; }

        IContext getContext();
    }
}
