/*
 * Callback type that receives one untyped command result, used by AsyncPublish.
 */
namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    public delegate void AsyncCommandResult(object commandResult);
}
