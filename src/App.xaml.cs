using System;
using System.Windows;
using Intuit.Dalvevik.Ttd.Views.Controllers;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using EventManager = Intuit.Dalvevik.Ttd.Views.EventManagerBase.EventManager;

namespace Intuit.Dalvevik.Ttd.Views
{
    /// <summary>
    /// The program's start: the launching application's key/value arguments go to the
    /// ApplicationController, and the exit shuts the controller and the browser engine down.
    /// </summary>
    public partial class App : Application
    {
        private ApplicationController controller;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            controller = new ApplicationController();
            controller.Init(this, string.Join(" ", e.Args));
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            EventManager.CommandMediator.Publish(Mediator.Commands.ShutdownApplication, this, EventArgs.Empty);
        }
    }
}
