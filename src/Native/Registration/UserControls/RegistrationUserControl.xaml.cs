/*
 * Code-behind for the registration form. It creates the view model from the given url, binds it as
 * DataContext, and turns the view model's callbacks into UI actions on this control's dispatcher.
 * It raises RegistrationPageLoaded when the control loads. It raises RegistrationCompleted when a
 * registration succeeds, and then closes its dialog with a true result. While the view model's
 * ShowProgressBar is set, attempts to close the hosting window are cancelled.
 */
namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.UserControls
{
    #region Namespaces

    using Intuit.Dalvevik.Ttd.Models.RegistrationModel;
    using Intuit.Dalvevik.Ttd.Platform.Services.Util;
    using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls;
    using Intuit.Dalvevik.Ttd.Views.Native.EventArgs;
    using Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion

    /// <summary>
    /// Interaction logic for RegistrationUserControl.xaml
    /// </summary>
    public partial class RegistrationUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Raised only for a successful registration, just before the dialog is closed with true.
        /// </summary>
        public event EventHandler<RegistrationCompletedEventArgs> RegistrationCompleted;
        public event EventHandler<RegistrationPageLoadedEventArgs> RegistrationPageLoaded;

        private static readonly string TAG = typeof(RegistrationUserControl).ToString();
        private RegistrationViewModel viewModel;
        /// <summary>
        /// Cache for ParentWindow; it stays null until the control is inside a window.
        /// </summary>
        private DialogShell parentWindow = null;

        #endregion

        #region Properties

        /// <summary>
        /// Casts the hosting window to DialogShell, so hosting the control in any other window type
        /// throws InvalidCastException. While the control is detached the result is null, and the
        /// lookup is repeated on the next read.
        /// </summary>
        public DialogShell ParentWindow
        {
            get
            {
                if (parentWindow == null)
                {
                    parentWindow = (DialogShell)Window.GetWindow(this);
                }

                return parentWindow;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Each view model callback is wired to a handler that marshals onto this control's
        /// dispatcher, so the view model may raise them from a background thread.
        /// </summary>
        public RegistrationUserControl(string url)
        {
            InitializeComponent();
            viewModel = new RegistrationViewModel(url);
            viewModel.RegistrationCompleted += onRegistrationCompleted;
            viewModel.ShowProgress += ShowProgress;
            viewModel.CloseProgress += CloseProgress;
            viewModel.CloseDialog += CloseDialog;
            this.DataContext = viewModel;
            Loaded += OnRegistrationUserControlLoaded;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Closing is subscribed here rather than in the constructor because the parent window can
        /// be found only once the control has loaded.
        /// </summary>
        private void OnRegistrationUserControlLoaded(object sender, RoutedEventArgs e)
        {
            RegistrationPageLoaded?.Invoke(this, new RegistrationPageLoadedEventArgs());

            if (null != ParentWindow)
            {
                ParentWindow.Closing += OnParentWindowClosing;
            }
        }

        /// <summary>
        /// Stops the window from closing while a submission shows progress. ShowProgress sets that
        /// flag and CloseProgress clears it.
        /// </summary>
        private void OnParentWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (viewModel.ShowProgressBar)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A false result is ignored here, leaving the dialog open.
        /// </summary>
        private void onRegistrationCompleted(bool result)
        {
            if (result)
            {
                RegistrationCompleted?.Invoke(this, new RegistrationCompletedEventArgs(result));

                this.Dispatcher.Invoke(
                    () =>
                    {
                        // Setting DialogResult while the dialog is open is what closes it and ends
                        // its ShowDialog call with true; it assumes the control is attached to a
                        // window.
                        Window.GetWindow(this).DialogResult = true;
                    });
            }
        }

        /// <summary>
        /// The answer chosen for a survey question is kept under the question's id.
        /// </summary>
        private void OnSurveyAnswerSelected(object sender, SelectionChangedEventArgs e)
        {
            // The sender is the survey ComboBox, and its DataContext is the Question it answers.
            // The indexer assignment replaces any earlier answer for that id, and a cleared
            // selection stores null.
            ComboBox answers = (ComboBox)sender;
            viewModel.SurveyAnswers[((Question)answers.DataContext).Id] = (string)answers.SelectedValue;
        }

        // Number - Only
        private void PreviewNumberTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true discards the typed text, so only input that ValidationHelper
            // accepts reaches the box.
            e.Handled = !ValidationHelper.IsNumberText(e.Text);
        }

        //AlphaNumeric
        private void PreviewAlphaNumericTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !ValidationHelper.IsAlphaNumericText(e.Text);

        }

        /// <summary>
        /// Closes the window only while it is visible, so a call after it has been hidden or closed
        /// does nothing. Errors are logged, not passed back to the view model.
        /// </summary>
        private void CloseDialog()
        {
            try
            {
                if (null != this.ParentWindow)
                {
                    this.Dispatcher.Invoke(
                    () =>
                    {
                        if (ParentWindow.IsVisible)
                        {
                            ParentWindow.Close();
                        }
                    });
                }
            }
            catch (Exception err)
            {
                Log.Error(TAG, "Error on Close Window \n" + err);
            }
        }

        /// <summary>
        /// Sets the flag on the UI thread. It drives any binding to ShowProgressBar and makes
        /// OnParentWindowClosing cancel attempts to close the window.
        /// </summary>
        private void ShowProgress()
        {
            this.Dispatcher.Invoke(
                () =>
                {
                    if (viewModel != null)
                    {
                        viewModel.ShowProgressBar = true;
                    }
                });
        }

        /// <summary>
        /// Clearing the flag on the UI thread allows the window to close again.
        /// </summary>
        private void CloseProgress()
        {
            this.Dispatcher.Invoke(
                () =>
                {
                    if (viewModel != null)
                    {
                        viewModel.ShowProgressBar = false;
                    }
                });
        }

        #endregion
    }
}
