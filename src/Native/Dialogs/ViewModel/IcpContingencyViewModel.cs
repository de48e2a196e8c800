/*
 * Drives the fallback dialog for activation or purchase. The purchase type given to the
 * constructor decides whether each label comes from the activation keys or the purchase keys, and
 * which widget page the command opens outside the application. PurchaseType is lower-cased and
 * compared with "activation". Any other value counts as a purchase flow and is also sent as the
 * flow parameter. The handler creates a data sharing token and launches the link only if a token
 * came back, then closes the dialog with a result telling whether the link was launched.
 */
namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Intuit.Dalvevik.Ttd.Views.ECommerce;
    using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
    using System.Diagnostics;
    using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.UserControls;
    using Util;

    /// <summary>
    /// View model for ICP Contingency
    /// </summary>
    public class IcpContingencyViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Kept so the command handler can find and close the window hosting this view.
        /// </summary>
        private UserControl IcpUC = null;

        #region Command Declarations
        private RelayCommand activateOutsideCommand;
        /// <summary>
        /// Compared with the lower-cased PurchaseType; a match selects the activation keys and URL,
        /// and any other value selects the purchase ones.
        /// </summary>
        private static readonly string ActivationText = "activation";
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// purchaseType defaults to null, but the command handler and every getter that branches on
        /// it call ToLower on it, so callers must pass a value before the view binds or the command
        /// runs.
        /// </summary>
        public IcpContingencyViewModel(UserControl IcpContingencyUserControl, string purchaseType = null)
        {
            this.IcpUC = IcpContingencyUserControl;
            this.PurchaseType = purchaseType;
        }
        #endregion

        #region Properties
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

        public ICommand ActivateOutsideCommand
        {
            get
            {
                if (this.activateOutsideCommand == null)
                {
                    this.activateOutsideCommand = new RelayCommand(new System.Action(() => this.activateOutsideCommandHandler()));
                }

                return this.activateOutsideCommand;
            }
        }

        /// <summary>
        /// The link is built before the token is checked. For activation the link is
        /// activationWidgetURL plus the query; otherwise it is purchaseWidgetURL plus the query
        /// plus "&amp;flow=" and the lower-cased type, so a type of "Upgrade" adds
        /// "&amp;flow=upgrade". Process.Start hands the link to the system shell, which opens it
        /// outside the application.
        /// </summary>
        private void activateOutsideCommandHandler()
        {
            bool result = false;
            string token = NetworkUtility.CreateTokenForDataSharing();
            // Underscores in the locale become hyphens, so a locale of fr_CA is sent as fr-CA. The
            // token is appended unchanged as the last parameter.
            string paramLink = "?_embeddedShell=true&mode=contingency&locale=" + ProductActivation.GetLocale().Replace('_', '-') + "&tokenID=" + token;
            string actvLink = null;

            if (PurchaseType.ToLower() == ActivationText)
            {
                actvLink = ProductActivation.activationWidgetURL + paramLink;
            }
            else
            {
                actvLink = ECommerceView.purchaseWidgetURL + paramLink + "&flow=" + PurchaseType.ToLower();
            }

            // A null or empty token means no link is opened: the user sees the flow-specific error
            // text and the dialog result is false.
            if (!string.IsNullOrEmpty(token))
            {
                Process.Start(actvLink);
                result = true;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(ICP_ContingencyError);
            }

            // Runs on both paths, so the dialog closes after the command either way, with true
            // only when the link was launched. The view must be in a window shown with ShowDialog.
            Window parentWindow = Window.GetWindow(this.IcpUC);
            parentWindow.DialogResult = result;
        }

        /// <summary>
        /// This getter and the four after it return the activation key's text when PurchaseType is
        /// "activation" and the purchase key's text otherwise.
        /// </summary>
        public string ICP_ContingencyButton
        {
            get
            {
                if(PurchaseType.ToLower() == ActivationText)
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ContingencyButtonKey);
                }
                else
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_PurchaseContingencyButtonKey);
                }
            }
        }

        public string ICP_ContingencyInstructions
        {
            get
            {
                if (PurchaseType.ToLower() == ActivationText)
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ContingencyInstructionsKey);
                }
                else
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_PurchaseContingencyInstructionsKey);
                }
            }
        }

        public string ICP_ContingencyError
        {
            get
            {
                if (PurchaseType.ToLower() == ActivationText)
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ActivationContingencyErrorKey);
                }
                else
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_PurchaseContingencyErrorKey);
                }
            }
        }
        public string ICP_ContingencyStep1
        {
            get
            {
                if (PurchaseType.ToLower() == ActivationText)
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ContingencyStep1Key);
                }
                else
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_PurchaseContingencyStep1Key);
                }
            }
        }
        public string ICP_ContingencyStep2
        {
            get
            {
                if (PurchaseType.ToLower() == ActivationText)
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ContingencyStep2Key);
                }
                else
                {
                    return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_PurchaseContingencyStep2Key);
                }
            }
        }
        /// <summary>
        /// Steps 3 to 5 ignore PurchaseType and show the same text in both flows.
        /// </summary>
        public string ICP_ContingencyStep3
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ContingencyStep3Key);
            }
        }
        public string ICP_ContingencyStep4
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ContingencyStep4Key);
            }
        }
        public string ICP_ContingencyStep5
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_ContingencyStep5Key);
            }
        }
        /// <summary>
        /// Unlike ICP_ContingencyError, this returns the purchase error text whatever PurchaseType
        /// holds.
        /// </summary>
        public string ICP_PurchaseContingencyError
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.ICP_PurchaseContingencyErrorKey);
            }
        }

        /// <summary>
        /// Set only by the constructor, so the flow cannot change for the life of the view model.
        /// </summary>
        public string PurchaseType
        {
            get;
            private set;
        }
    }
}
