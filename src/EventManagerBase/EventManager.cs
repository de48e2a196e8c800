/*
 * Keeps one shared event mediator and one shared command mediator for the program. Each is created
 * as a local implementation on its first read, and that same instance is returned on every later
 * read.
 */
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase
{
    public static class EventManager
    {
        private static IEventMediator myEventMediator;
        private static ICommandMediator myCommandMediator;

        public static IEventMediator EventMediator
        {
            get
            {
                // Only these getters assign the fields, so the first read fixes the instance that
                // all later callers share.
                if (myEventMediator == null)
                {
                    myEventMediator = new LocalEventMediator();
                }

                return myEventMediator;
            }
        }

        public static ICommandMediator CommandMediator
        {
            get
            {
                if (myCommandMediator == null)
                {
                    myCommandMediator = new LocalCommandMediator();
                }

                return myCommandMediator;
            }
        }
    }
}
