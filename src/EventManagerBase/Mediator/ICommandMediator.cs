/*
 * Declares a keyed mediator whose handlers return results: CommandHandler delegates are registered
 * under an object key, and publishers get a result back either directly or through a callback.
 */
using System;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    /// <summary>
    /// Interface for command mediator
    /// </summary>
    public interface ICommandMediator
    {
        void Subscribe(object messageKey, CommandHandler eventHandler);
        void Unsubscribe(object messageKey, CommandHandler eventHandler);
        object Publish(object messageKey, object sender, EventArgs args);
        void AsyncPublish(object messageKey, object sender, EventArgs args, AsyncCommandResult publishResults);
    }
}
