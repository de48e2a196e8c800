/*
 * Checks the shared event and command mediators. Events reach only the subscribers of their name,
 * and an asynchronous publish is awaited through a wait handle with a five-second limit. Commands
 * return their handler's result, and an unsubscribed handler stops hearing events.
 */
using System;
using System.Threading;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class MediatorTests
    {
        [Fact]
        public void EventsAndCommandsReachTheirSubscribers()
        {
            int heard = 0;
            EventHandler handler = (s, e) => heard++;
            EventManager.EventMediator.Subscribe("Tests.Event", handler);
            EventManager.EventMediator.Publish("Tests.Event", this, EventArgs.Empty);
            // Publishing a name with no subscriber must not fail and must not reach the handler.
            EventManager.EventMediator.Publish("Tests.Other", this, EventArgs.Empty);

            var done = new ManualResetEventSlim();
            EventManager.EventMediator.Subscribe("Tests.AsyncEvent", (s, e) => done.Set());
            EventManager.EventMediator.AsyncPublish("Tests.AsyncEvent", this, EventArgs.Empty);

            // The command handler's return value becomes Publish's result, and a name with no
            // handler gives null.
            EventManager.CommandMediator.Subscribe("Tests.Command", (s, e) => "result of " + s);
            // heard is 1 because only the Tests.Event publish was counted.
            Assert.Equal(1, heard);
            Assert.True(done.Wait(5000));
            Assert.Equal("result of me", EventManager.CommandMediator.Publish("Tests.Command", "me", EventArgs.Empty));
            Assert.Null(EventManager.CommandMediator.Publish("Tests.NoCommand", "me", EventArgs.Empty));

            EventManager.EventMediator.Unsubscribe("Tests.Event", handler);
            EventManager.EventMediator.Publish("Tests.Event", this, EventArgs.Empty);
            Assert.Equal(1, heard);
        }

        [Fact]
        public void AsyncCommandHandsItsResultToTheCallback()
        {
            object result = null;
            var done = new ManualResetEventSlim();
            EventManager.CommandMediator.Subscribe("Tests.AsyncCommand", (s, e) => 42);
            // AsyncPublish passes the handler's result to the callback, which then releases the
            // wait.
            EventManager.CommandMediator.AsyncPublish("Tests.AsyncCommand", this, EventArgs.Empty, r => { result = r; done.Set(); });

            Assert.True(done.Wait(5000));
            Assert.Equal(42, result);
        }
    }
}
