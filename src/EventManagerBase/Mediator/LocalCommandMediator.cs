using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    /// <summary>
    /// In-process command mediator. Keys are compared with Equals; a publish returns the result of
    /// the handler subscribed last under the key, or null when none is subscribed.
    /// </summary>
    public class LocalCommandMediator : ICommandMediator
    {
        private readonly Dictionary<object, CommandHandler> handlers = new Dictionary<object, CommandHandler>();

        public void Subscribe(object messageKey, CommandHandler eventHandler)
        {
            lock (handlers)
            {
                CommandHandler existing;
                handlers.TryGetValue(messageKey, out existing);
                handlers[messageKey] = existing + eventHandler;
            }
        }

        public void Unsubscribe(object messageKey, CommandHandler eventHandler)
        {
            lock (handlers)
            {
                CommandHandler existing;
                if (handlers.TryGetValue(messageKey, out existing))
                {
                    handlers[messageKey] = existing - eventHandler;
                }
            }
        }

        public object Publish(object messageKey, object sender, EventArgs args)
        {
            CommandHandler handler;
            lock (handlers)
            {
                handlers.TryGetValue(messageKey, out handler);
            }
            return handler?.Invoke(sender, args);
        }

        public void AsyncPublish(object messageKey, object sender, EventArgs args, AsyncCommandResult publishResults)
        {
            Task.Run(() =>
            {
                object result = Publish(messageKey, sender, args);
                publishResults?.Invoke(result);
            });
        }
    }
}
