using System;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    /// <summary>
    /// In-process event mediator: every handler subscribed under a key hears each publish, in
    /// subscription order.
    /// </summary>
    public class LocalEventMediator : LocalMediator<EventHandler>, IEventMediator
    {
        public void Publish(object messageKey, object sender, EventArgs args)
        {
            Handlers(messageKey)?.Invoke(sender, args);
        }

        public void AsyncPublish(object messageKey, object sender, EventArgs args)
        {
            Task.Run(() => Publish(messageKey, sender, args));
        }
    }
}
