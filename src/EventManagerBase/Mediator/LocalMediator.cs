using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    /// <summary>
    /// The handlers of the in-process mediators by key. Keys are compared with Equals; handlers
    /// subscribed under one key are combined in subscription order.
    /// </summary>
    public abstract class LocalMediator<THandler> where THandler : Delegate
    {
        private readonly Dictionary<object, THandler> handlers = new Dictionary<object, THandler>();

        public void Subscribe(object messageKey, THandler eventHandler)
        {
            lock (handlers)
            {
                THandler existing;
                handlers.TryGetValue(messageKey, out existing);
                handlers[messageKey] = (THandler)Delegate.Combine(existing, eventHandler);
            }
        }

        public void Unsubscribe(object messageKey, THandler eventHandler)
        {
            lock (handlers)
            {
                THandler existing;
                if (handlers.TryGetValue(messageKey, out existing))
                {
                    handlers[messageKey] = (THandler)Delegate.Remove(existing, eventHandler);
                }
            }
        }

        /// <summary>
        /// The handlers subscribed under the key, or null when none is.
        /// </summary>
        protected THandler Handlers(object messageKey)
        {
            THandler handler;
            lock (handlers)
            {
                handlers.TryGetValue(messageKey, out handler);
            }
            return handler;
        }
    }
}
