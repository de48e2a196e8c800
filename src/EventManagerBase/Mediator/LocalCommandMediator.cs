using System;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    /// <summary>
    /// In-process command mediator: a publish returns the result of the handler subscribed last
    /// under the key, or null when none is subscribed.
    /// </summary>
    public class LocalCommandMediator : LocalMediator<CommandHandler>, ICommandMediator
    {
        public object Publish(object messageKey, object sender, EventArgs args)
        {
            return Handlers(messageKey)?.Invoke(sender, args);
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
