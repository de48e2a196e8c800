/*
 * Handler type that takes a sender and event arguments and returns an untyped result.
 */
using System;

namespace Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator
{
    public delegate object CommandHandler(object sender, EventArgs args);
}
