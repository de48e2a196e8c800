/*
 * Declares a keyed mediator for plain EventHandler subscribers; unlike the command mediator, both
 * publish methods return nothing and take no result callback.
 */
using System;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    public interface IEventMediator
    {
        void Subscribe(object messageKey, EventHandler eventHandler);
        void Unsubscribe(object messageKey, EventHandler eventHandler);
        void Publish(object messageKey, object sender, EventArgs args);
        void AsyncPublish(object messageKey, object sender, EventArgs args);
    }
}
