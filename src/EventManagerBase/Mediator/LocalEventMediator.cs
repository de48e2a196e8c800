using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    /// <summary>
    /// In-process event mediator. Keys are compared with Equals; every handler subscribed under a
    /// key hears each publish, in subscription order.
    /// </summary>
    public class LocalEventMediator : IEventMediator
    {
        private readonly Dictionary<object, EventHandler> handlers = new Dictionary<object, EventHandler>();

        public void Subscribe(object messageKey, EventHandler eventHandler)
        {
            lock (handlers)
            {
                EventHandler existing;
                handlers.TryGetValue(messageKey, out existing);
                handlers[messageKey] = existing + eventHandler;
            }
        }

        public void Unsubscribe(object messageKey, EventHandler eventHandler)
        {
            lock (handlers)
            {
                EventHandler existing;
                if (handlers.TryGetValue(messageKey, out existing))
                {
                    handlers[messageKey] = existing - eventHandler;
                }
            }
        }

        public void Publish(object messageKey, object sender, EventArgs args)
        {
            EventHandler handler;
            lock (handlers)
            {
                handlers.TryGetValue(messageKey, out handler);
            }
            handler?.Invoke(sender, args);
        }

        public void AsyncPublish(object messageKey, object sender, EventArgs args)
        {
            Task.Run(() => Publish(messageKey, sender, args));
        }
    }
}
