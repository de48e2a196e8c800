/*
 * Holds the resource keys that the dialog view models pass to LocaleManagerProp.GetString to fetch
 * localized text, image paths and links. Each field's value is a lookup key, never the displayed
 * text itself. Keys are grouped by a short prefix and an underscore, and callers read them only
 * through these fields, so changing a value here changes which resource entry every caller
 * resolves. Several fields share one key value, and some prefixes cover more than one kind of
 * prompt, so the field name tells more than the prefix about where an entry is shown.
 */
namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs
{
    /// <summary>
    /// The fields are static but neither const nor readonly, so an assignment anywhere in the
    /// program changes the key that every later lookup through that field uses.
    /// </summary>
    public static class LocaleKeyDefinitions
    {
        /// <summary>
        /// Keys prefixed DC_ cover the data consent dialog: its title, policy text, privacy link,
        /// yes/no label and window title.
        /// </summary>
        public static string DataConsentTitleKey = "DC_Title";
        public static string DataConsentPolicyKey = "DC_Policy";
        public static string PrivacyPolicyLinkKey = "DC_PrivacyPolicyLink";
        public static string DataConsentYesNoLabelKey = "DC_ConsentYesNoLabel";
        public static string DataConsentWindowTitleKey = "DC_WindowTitle";
        /// <summary>
        /// Resolves to a path string rather than display text; the view models expose it unchanged
        /// as LogoPath for their views.
        /// </summary>
        public static string ApplicationLogoPathKey = "APP_LogoPath";
        /// <summary>
        /// The CC_ keys from here through RecoverPromptTextSaved mix coupon code wording with crash
        /// and recovery prompts, so the prefix alone does not identify the dialog that uses an
        /// entry.
        /// </summary>
        public static string CouponCodeTextKey = "CC_CouponCodeText";
        public static string SubmitKey = "CC_Submit";
        public static string CouponCodeSuccessKey = "CC_CouponCodeSuccess";
        public static string CouponCodeFailKey = "CC_CouponCodeFail";
        public static string EnterCodeKey = "CC_EnterCode";
        public static string CouponCodeWindowTitleKey = "CC_WindowTitle";
        public static string CouponCodeAlreadyValidatedKey = "CC_CouponCodeAlreadyValidated";
        public static string TTCrashTextKey = "CC_TTCrashText";
        public static string RecoverPromptTextKey = "CC_RecoverPromptText";
        public static string RecoverPromptTextContinuedKey = "CC_RecoverPromptTextContinued";
        /// <summary>
        /// From this field down to RecoverPromptTextSaved the names end in Text or have no suffix
        /// instead of Key, although the values are lookup keys like all the others.
        /// </summary>
        public static string RecoverText = "CC_Recover";
        public static string DontRecoverText = "CC_DontRecover";
        public static string UnsavedFileText = "CC_UnsavedFile";
        public static string RecoverPromptTextUnsaved = "CC_RecoverPromptTextUnsaved";
        public static string RecoverPromptTextSaved = "CC_RecoverPromptTextSaved";
        /// <summary>
        /// BackupandRecoveryWindowTitleKey, RTBWindowTitleKey, Win7RetireTitleKey and
        /// BrowserWindowTitleKey all hold TT_WindowTitle, so every dialog using any of them shows
        /// the same localized title. The ChangeLicence, ECommerce and IcpContingency view models
        /// read BrowserWindowTitleKey. Giving one field its own key changes only the dialogs that
        /// read that field.
        /// </summary>
        public static string BackupandRecoveryWindowTitleKey = "TT_WindowTitle";
        public static string RTBWindowTitleKey = "TT_WindowTitle";
        public static string Win7RetireTitleKey = "TT_WindowTitle";
        public static string Win7RetireText = "WC_Win7Support";
        public static string Win7RetireWarning = "WC_Win7SupportWarn";
        public static string Win7RetireInstruction = "WC_Win7SupportInstruct";
        public static string BrowserWindowTitleKey = "TT_WindowTitle";
        /// <summary>
        /// This key has no group prefix or underscore, and what it resolves to is used as a link
        /// rather than as display text.
        /// </summary>
        public static string FAQLinkKey = "FAQLinkURL";
        public static string Win7Upgrade10 = "WC_Win7UpgradeWin10";
        public static string Win7Continue = "WC_Win7Continue";
        public static string AboutTTTitleKey = "AT_AboutWindowTitle";
        public static string AboutTTUpdateSubHeaderKey = "AT_AboutUpdateSubHeader";
        public static string AboutTTUpdateTextKey = "AT_AboutUpdateText";
        public static string AboutTTMaxReturnSubHeaderKey = "AT_AboutMaxReturnSubHeader";
        public static string AboutTTMaxReturnText1Key = "AT_AboutMaxReturnText1";
        public static string AboutTTMaxReturnText2Key = "AT_AboutMaxReturnText2";
        public static string AboutTTOkKey = "AT_AboutOk";
        /// <summary>
        /// The ICP_ keys from here to ICP_TryAgainKey, and the host, antivirus, FAQ, close, router
        /// and two-ways keys further down, are not read by IcpContingencyViewModel; that class
        /// reads only the contingency keys.
        /// </summary>
        public static string ICP_CheckKey = "ICP_Check";
        public static string ICP_ConnectToInternetMessageKey = "ICP_ConnectToInternetMessage";
        public static string ICP_InternetConnectionErrorKey = "ICP_InternetConnectionError";
        public static string ICP_InternetConnectionMessageKey = "ICP_InternetConnectionMessage";
        public static string ICP_InternetSecurityMessageKey = "ICP_InternetSecurityMessage";
        public static string ICP_TryAgainKey = "ICP_TryAgain";
        /// <summary>
        /// IcpContingencyViewModel uses this key and the other ICP_Contingency keys when its
        /// purchase type is "activation", and the ICP_PurchaseContingency counterparts for any
        /// other type.
        /// </summary>
        public static string ICP_ActivationContingencyErrorKey = "ICP_ActivationContingencyError";
        public static string ICP_ContingencyButtonKey = "ICP_ContingencyButton";
        public static string ICP_ContingencyInstructionsKey = "ICP_ContingencyInstructions";
        /// <summary>
        /// Only steps 1 and 2 have purchase counterparts. Steps 3 to 5 are shown in both flows, so
        /// their text must read correctly for activation and for purchase alike.
        /// </summary>
        public static string ICP_ContingencyStep1Key = "ICP_ContingencyStep1";
        public static string ICP_ContingencyStep2Key = "ICP_ContingencyStep2";
        public static string ICP_ContingencyStep3Key = "ICP_ContingencyStep3";
        public static string ICP_ContingencyStep4Key = "ICP_ContingencyStep4";
        public static string ICP_ContingencyStep5Key = "ICP_ContingencyStep5";
        /// <summary>
        /// Used for the purchase-flow error text, and also returned by
        /// IcpContingencyViewModel.ICP_PurchaseContingencyError whatever the purchase type.
        /// </summary>
        public static string ICP_PurchaseContingencyErrorKey = "ICP_PurchaseContingencyError";
        public static string ICP_PurchaseContingencyButtonKey = "ICP_PurchaseContingencyButton";
        public static string ICP_PurchaseContingencyStep1Key = "ICP_PurchaseContingencyStep1";
        /// <summary>
        /// Placed among the step keys, but it is the purchase-flow counterpart of
        /// ICP_ContingencyInstructionsKey.
        /// </summary>
        public static string ICP_PurchaseContingencyInstructionsKey = "ICP_PurchaseContingencyInstructions";
        public static string ICP_PurchaseContingencyStep2Key = "ICP_PurchaseContingencyStep2";
        public static string ICP_HostNotFoundErrorKey = "ICP_HostNotFoundError";
        public static string ICP_DisableAntivirusKey = "ICP_DisableAntivirus";
        public static string ICP_FAQKey = "ICP_FAQ";
        public static string ICP_CloseKey = "ICP_Close";
        public static string ICP_RestartRouterKey = "ICP_RestartRouter";
        public static string ICP_TwoWaysKey = "ICP_TwoWays";
        /// <summary>
        /// SH_ keys hold the self help text, including a separate watermark entry for the search
        /// box.
        /// </summary>
        public static string SelfHelpLoadingText = "SH_LoadingText";
        public static string SelfHelpOverlayText = "SH_OverlayText";
        public static string SelfHelpConnectInternetText = "SH_ConnectInternetText";
        public static string SelfHelpTryAgainText = "SH_TryAgainText";
        public static string SelfHelpTitle = "SH_Title";
        public static string SelfHelpSearchText = "SH_SearchText";
        public static string SelfHelpSearchWaterMarkText = "SH_SearchWaterMarkText";
        public static string SelfHelpJumpToText = "SH_JumpToText";
        /// <summary>
        /// RC_ keys from here down to RegistrationCountryOTH supply the registration form's labels,
        /// survey questions and answer choices, state list and status messages.
        /// </summary>
        public static string RegistrationTitle = "RC_RegistrationTitle";
        public static string RegistrationAddress = "RC_RegistrationAddress";
        public static string RegistrationCity = "RC_RegistrationCity";
        public static string RegistrationContinue = "RC_RegistrationContinue";
        public static string RegistrationEmail = "RC_RegistrationEmail";
        public static string RegistrationFirstName = "RC_RegistrationFirstName";
        public static string RegistrationInfo1 = "RC_RegistrationInfo1";
        public static string RegistrationInfo2 = "RC_RegistrationInfo2";
        public static string RegistrationLastName = "RC_RegistrationLastName";
        public static string RegistrationMandatoryFields = "RC_RegistrationMandatoryFields";
        public static string RegistrationPhone = "RC_RegistrationPhone";
        public static string RegistrationPostalCode = "RC_RegistrationPostalCode";
        public static string RegistrationPrivacyPolicy = "RC_RegistrationPrivacyPolicy";
        public static string RegistrationPrivacyPolicyClickHere = "RC_RegistrationPrivacyPolicyClickHere";
        public static string RegistrationPrivacyPolicyDescription1 = "RC_RegistrationPrivacyPolicyDescription1";
        public static string RegistrationPrivacyPolicyDescription2 = "RC_RegistrationPrivacyPolicyDescription2";
        public static string RegistrationProvince = "RC_RegistrationProvince";
        /// <summary>
        /// Survey keys follow the patterns RC_QuestionN and RC_QuestionN_AnswerM. Question 1 has
        /// seven answers and question 2 has thirteen, so adding a choice means adding both a field
        /// here and a matching resource entry.
        /// </summary>
        public static string Registration_Q1 = "RC_Question1";
        public static string Registration_Q1_A1 = "RC_Question1_Answer1";
        public static string Registration_Q1_A2 = "RC_Question1_Answer2";
        public static string Registration_Q1_A3 = "RC_Question1_Answer3";
        public static string Registration_Q1_A4 = "RC_Question1_Answer4";
        public static string Registration_Q1_A5 = "RC_Question1_Answer5";
        public static string Registration_Q1_A6 = "RC_Question1_Answer6";
        public static string Registration_Q1_A7 = "RC_Question1_Answer7";
        public static string Registration_Q2 = "RC_Question2";
        public static string Registration_Q2_A1 = "RC_Question2_Answer1";
        public static string Registration_Q2_A2 = "RC_Question2_Answer2";
        public static string Registration_Q2_A3 = "RC_Question2_Answer3";
        public static string Registration_Q2_A4 = "RC_Question2_Answer4";
        public static string Registration_Q2_A5 = "RC_Question2_Answer5";
        public static string Registration_Q2_A6 = "RC_Question2_Answer6";
        public static string Registration_Q2_A7 = "RC_Question2_Answer7";
        public static string Registration_Q2_A8 = "RC_Question2_Answer8";
        public static string Registration_Q2_A9 = "RC_Question2_Answer9";
        public static string Registration_Q2_A10 = "RC_Question2_Answer10";
        public static string Registration_Q2_A11 = "RC_Question2_Answer11";
        public static string Registration_Q2_A12 = "RC_Question2_Answer12";
        public static string Registration_Q2_A13 = "RC_Question2_Answer13";
        public static string RegistrationWait = "RC_PleaseWait";
        public static string RegistrationSelectOne = "RC_SelectOne";
        /// <summary>
        /// Some field names do not match their key text: RegistrationValidationError resolves
        /// RC_ValidEmailError and RegistrationSubmitError resolves RC_Error. When tracing a
        /// resource entry, search by value rather than by field name.
        /// </summary>
        public static string RegistrationValidationError = "RC_ValidEmailError";
        public static string RegistrationMandatoryError = "RC_MandatoryError";
        public static string RegistrationContinoueMsg = "RC_ContinueMsg";
        public static string RegistrationNoInternet = "RC_NoInternet";
        public static string RegistrationConnectInternet = "RC_ConnectInternet";
        public static string RegistrationSuccessful = "RC_Successful";
        public static string RegistrationSubmitError = "RC_Error";
        public static string RegistrationTryAgain = "RC_Error_Try_Again";
        public static string RegistrationCountry = "RC_Country";
        public static string RegistrationState = "RC_State";
        public static string RegistrationStateChoose = "RC_Choose";
        /// <summary>
        /// Each state key is RC_State_ followed by a two-letter code, with one field per code;
        /// RegistrationStateChoose above holds RC_Choose instead.
        /// </summary>
        public static string RegistrationStateAB = "RC_State_AB";
        public static string RegistrationStateBC = "RC_State_BC";
        public static string RegistrationStateMB = "RC_State_MB";
        public static string RegistrationStateNB = "RC_State_NB";
        public static string RegistrationStateNF = "RC_State_NF";
        public static string RegistrationStateNS = "RC_State_NS";
        public static string RegistrationStateNT = "RC_State_NT";
        public static string RegistrationStateNU = "RC_State_NU";
        public static string RegistrationStateON = "RC_State_ON";
        public static string RegistrationStatePE = "RC_State_PE";
        public static string RegistrationStatePQ = "RC_State_PQ";
        public static string RegistrationStateSK = "RC_State_SK";
        public static string RegistrationStateYT = "RC_State_YT";
        public static string RegistrationCountryOTH = "RC_Country_Other";
        /// <summary>
        /// Like ApplicationLogoPathKey, this resolves to a path rather than display text, here for
        /// the splash screen image.
        /// </summary>
        public static string SplashScreenImage = "APP_SplashScreenPath";
        /// <summary>
        /// CL_ keys feed ChangeLicenceViewModel's Continue label, header and four instruction
        /// lines. Unlike the other keys, CL_header has a lowercase suffix.
        /// </summary>
        public static string ChangeLicenceContinue = "CL_Continue";
        public static string ChangeLicenceHeader = "CL_header";
        public static string ChangeLicenceInstruction1 = "CL_Instruction1";
        public static string ChangeLicenceInstruction2 = "CL_Instruction2";
        public static string ChangeLicenceInstruction3 = "CL_Instruction3";
        public static string ChangeLicenceInstruction4 = "CL_Instruction4";
    }
}
