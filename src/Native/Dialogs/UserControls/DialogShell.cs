using System;
using System.Windows;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls
{
    /// <summary>
    /// The window a host program opens a dialog in: it shows the dialog's control with the title of
    /// the control's view model, and disposes the control once closed. Shown with ShowDialog, it
    /// answers the DialogResult the dialog sets.
    /// </summary>
    public class DialogShell : Window
    {
        #region Constants

        /// <summary>
        /// To track the instance of the class across logs.
        /// </summary>
        private static readonly string TAG = typeof(DialogShell).ToString();

        #endregion

        #region Constructor

        public DialogShell(FrameworkElement dialog)
        {
            Content = dialog;
            Title = (dialog.DataContext as ViewModelBase)?.WindowTitle;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Closed += OnClosed;
        }

        #endregion

        #region Event Handlers

        private void OnClosed(object sender, System.EventArgs e)
        {
            Log.Info(TAG, "Dialog closed: " + Content.GetType().Name);
            (Content as IDisposable)?.Dispose();
        }

        #endregion
    }
}
