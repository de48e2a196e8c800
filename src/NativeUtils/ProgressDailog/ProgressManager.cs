/*
 * Shows a modal progress dialog over the application's main window in response to mediator events
 * that start, update and end progress. A single lazily created instance subscribes to the three
 * events in its constructor. Start requests are queued on the application dispatcher, updates
 * rewrite the shared view model's status message, and end clears that message and queues the close
 * at background priority. Initialize must run before any start or end event arrives, since both
 * use the view model it creates.
 */
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase;
using Intuit.Dalvevik.Ttd.Views.NativeUtils.ProgressDialog.UserControls;
using Intuit.Dalvevik.Ttd.Views.NativeUtils.ProgressDialog.ViewModel;

namespace Intuit.Dalvevik.Ttd.Views.NativeUtils.ProgressDailog
{
    public class ProgressManager : IDisposable
    {
        /// <summary>
        /// The shared instance, created on the first read of Instance and never replaced
        /// afterwards.
        /// </summary>
        private static ProgressManager myPresenter = null;
        /// <summary>
        /// The open dialog, or null when none is open; it is set in StartProgressInternal and
        /// cleared in TerminateProgress.
        /// </summary>
        private ProgressDialog.UserControls.ProgressDialog myProgressDialog;
        /// <summary>
        /// One view model is reused by every dialog; StartProgressInternal overwrites its message
        /// before each show.
        /// </summary>
        private ProgressDialogViewModel viewModel;
        public bool ShowingProgress { get; set; }
        private bool disposedValue = false;

        #region Public Properties
        public static ProgressManager Instance
        {
            get
            {
                if (ProgressManager.myPresenter == null)
                {
                    ProgressManager.myPresenter = new ProgressManager();
                }
                return ProgressManager.myPresenter;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Invoke waits until Close has run, which ends the dialog's ShowDialog call; only then are
        /// the reference and ShowingProgress cleared.
        /// </summary>
        private void TerminateProgress()
        {
            if (myProgressDialog != null)
            {
                myProgressDialog.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(
                delegate ()
                {
                    myProgressDialog.Close();
                }));
                myProgressDialog = null;
                ClearProgress();
            }
        }

        public void StartProgress(ProgressEventArgs args)
        {
            // Queued onto the UI dispatcher so that a handler raised on any thread still creates
            // the window on the thread that owns it.
            Application.Current.Dispatcher.BeginInvoke(
               DispatcherPriority.Normal, new Action(delegate ()
               {
                   StartProgressInternal(args);
               }));
        }

        public void Initialize()
        {
            viewModel = new ProgressDialogViewModel();
        }

        private void StartProgressInternal(ProgressEventArgs args)
        {
            // With no main window nothing is shown and ShowingProgress stays false, so later
            // updates are ignored.
            var presenterWindow = Application.Current?.MainWindow;

            if (presenterWindow != null)
            {
                viewModel.StatusMessage = string.IsNullOrEmpty(args.Prompt) ? string.Empty : args.Prompt;
                myProgressDialog = new ProgressDialog.UserControls.ProgressDialog(viewModel);
                // The dialog is created inside a callback on the application dispatcher, so its
                // Dispatcher.Thread is that UI thread, and this lowers the UI thread's own
                // priority.
                myProgressDialog.Dispatcher.Thread.Priority = ThreadPriority.BelowNormal;
                // ShowDialog blocks until the dialog closes, so it is queued; this lets the method
                // return and set ShowingProgress at once.
                myProgressDialog.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new Action(delegate ()
                    {
                        myProgressDialog.Owner = presenterWindow;
                        myProgressDialog.ShowDialog();
                    }));
                ShowingProgress = true;
            }
        }

        private void UpdateProgress(ProgressEventArgs args)
        {
            if (myProgressDialog == null)
            {
                return;
            }
            // The message is written only when it differs from the current one.
            if (viewModel.StatusMessage != args.Prompt)
            {
                viewModel.StatusMessage = args.Prompt;
            }
        }
        #endregion

        #region Constructors

        private ProgressManager()
        {
            ShowingProgress = false;
            // Subscriptions are keyed by event-name strings, and Dispose removes the same three
            // names.
            EventManagerBase.EventManager.EventMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.StartProgress", StartProgressDialogHandler);
            EventManagerBase.EventManager.EventMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.EndProgress", CloseProgressDialogHandler);
            EventManagerBase.EventManager.EventMediator.Subscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.UpdateProgress", UpdateProgressHandler);
        }

        #endregion

        private void StartProgressDialogHandler(object sender, EventArgs e)
        {
            // A start event without a prompt is ignored, so no dialog opens without a message.
            if (!(e is ProgressEventArgs args) || string.IsNullOrEmpty(args.Prompt))
            {
                return;
            }
            StartProgress(args);
        }

        private void UpdateProgressHandler(object sender, EventArgs e)
        {
            if (!(e is ProgressEventArgs args) || string.IsNullOrEmpty(args.Prompt))
            {
                return;
            }
            // Updates that arrive before StartProgressInternal has run are dropped.
            if (ShowingProgress)
            {
                UpdateProgress(args);
            }
        }

        private void CloseProgressDialogHandler(object sender, EventArgs e)
        {
            // Runs even when no dialog is open; TerminateProgress then does nothing. It is queued on
            // the UI thread below the start's work and the dialog's ShowDialog, so it closes the
            // dialog that a start published just before it opens.
            viewModel.StatusMessage = string.Empty;
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(TerminateProgress));
        }

        private void ClearProgress()
        {
            ShowingProgress = false;
        }

        #region IDisposable Support
        /// <summary>
        /// Unsubscribing happens only on an explicit Dispose; the finalizer path just sets the
        /// flag, so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    EventManagerBase.EventManager.EventMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.StartProgress", StartProgressDialogHandler);
                    EventManagerBase.EventManager.EventMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.UpdateProgress", UpdateProgressHandler);
                    EventManagerBase.EventManager.EventMediator.Unsubscribe("Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.EndProgress", CloseProgressDialogHandler);
                }
                disposedValue = true;
            }
        }
        ~ProgressManager()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
