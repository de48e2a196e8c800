/*
 * Supplies the change licence dialog with its window title, logo path, header, four instruction
 * lines and Continue label, fetching each from LocaleManagerProp by key on every read. Its only
 * action is the Continue command. That command finds the window hosting the user control passed to
 * the constructor and sets its DialogResult to true, which ends the modal dialog.
 */
namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel
{
    using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// View model for Change Licence dialog
    /// </summary>
    public class ChangeLicenceViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The view this model drives; it is kept only so the Continue handler can find the window
        /// that contains it.
        /// </summary>
        private UserControl ChangeLicenceUC = null;

        #region Command Declarations
        private RelayCommand continueBtnCommand;
        #endregion
        #endregion

        #region Constructor
        public ChangeLicenceViewModel(UserControl ChangeLicenceUserControl)
        {
            this.ChangeLicenceUC = ChangeLicenceUserControl;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads the shared TT_WindowTitle key, so this dialog's title matches the other dialogs
        /// that read the same value.
        /// </summary>
        public override string WindowTitle
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.BrowserWindowTitleKey);
            }
        }

        public string LogoPath
        {
            get
            {
                return this.LocaleManagerProp.GetString(LocaleKeyDefinitions.ApplicationLogoPathKey);
            }
        }
        #endregion

        /// <summary>
        /// Built on first read and reused afterwards, so bindings that read the property repeatedly
        /// get the same command instance.
        /// </summary>
        public ICommand ContinueBtnCommand
        {
            get
            {
                if (this.continueBtnCommand == null)
                {
                    this.continueBtnCommand = new RelayCommand(new Action(() => this.ContinueBtnCommandHandler()));
                }

                return this.continueBtnCommand;
            }
        }

        /// <summary>
        /// The control must be inside a window shown with ShowDialog. Window.GetWindow gives null
        /// for a detached control, and WPF refuses a DialogResult on a window that was not shown
        /// modally.
        /// </summary>
        private void ContinueBtnCommandHandler()
        {
            Window parentWindow = Window.GetWindow(this.ChangeLicenceUC);
            parentWindow.DialogResult = true;
        }

        public string ContinueButton
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ChangeLicenceContinue);
            }
        }
        public string ChangeLicenceHeader
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ChangeLicenceHeader);
            }
        }
        public string ChangeLicenceInstruction1
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ChangeLicenceInstruction1);
            }
        }
        public string ChangeLicenceInstruction2
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ChangeLicenceInstruction2);
            }
        }
        public string ChangeLicenceInstruction3
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ChangeLicenceInstruction3);
            }
        }
        public string ChangeLicenceInstruction4
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ChangeLicenceInstruction4);
            }
        }
    }
}
