/*
 * Connects a web player to the desktop registration flow. Its string-taking methods handle page
 * renders, link clicks, load completion, logging, validation and final registration, and they
 * report back through the shared event mediator. Validation and registration both go through
 * PerformRegSvcInteraction. That method replaces the static RegistrationModel.Data with the
 * submitted JSON, flattens it with product and environment values into one form object, and posts
 * it synchronously to the registration service. Validation writes the service's corrected fields
 * back into the page, while registration stores the returned identifiers and navigates. Every
 * service response also publishes an exit code and metrics.
 */
using Intuit.Dalvevik.Ttd.Models;
using Intuit.Dalvevik.Ttd.Models.Analytics;
using Intuit.Dalvevik.Ttd.Models.Navigation;
using Intuit.Dalvevik.Ttd.Models.RegistrationModel;
using Intuit.Dalvevik.Ttd.Platform.Services;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Services.Models;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.CustomEventArgs;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
using EventManager = Intuit.Dalvevik.Ttd.Views.EventManagerBase.EventManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Interop;


namespace Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer
{
    public class CefCustomObject
    {
        /// <summary>
        /// Log tag; for this class it is the full type name including its namespace.
        /// </summary>
        private static readonly string TAG = typeof(CefCustomObject).ToString();

        /// <summary>
        /// Configuration key read in onBrowserLoadComplete; it is a key name, not a value.
        /// </summary>
        private static readonly string AutoShowDevToolsOnStart = "Intuit.Dalvevik.Ttd.Views.FuegoWebPlayer.AutoShowDevToolsOnStart";

        /// <summary>
        /// Country codes compared against RegistrationInfo.Country, which decide which province,
        /// postal and phone fields are sent and written back.
        /// </summary>
        private struct Country
        {
            public const string Canada = "CA";
            public const string UnitedStates = "US";
            public const string UnitedKingdom = "GB";
        }

        private IWebPlayer webPlayer;
        private string screenResolution;
        private string colorDepth;
        /// <summary>
        /// Name of the page-side method that validateRegistrationData calls for every field it
        /// writes back.
        /// </summary>
        private string setDataModelJSMethodName = "setData";
        /// <summary>
        /// Screen type passed with every screen launch metric from SendMetricsOnPageRender.
        /// </summary>
        private readonly string ScreenType_Fuego = "Fuego";

        /// <summary>
        /// Starts a "Loading...." progress indicator on construction; the matching EndProgress
        /// comes from onPageRender or logError.
        /// </summary>
        public CefCustomObject(IWebPlayer webPlayer)
        {
            this.webPlayer = webPlayer;
            EventManager.EventMediator.Publish(Mediator.Events.StartProgress, this, new ProgressEventArgs("Loading...."));
        }

        /// <summary>
        /// Fills screenResolution and colorDepth from the screen holding the main window, e.g.
        /// "1920x1080" and "32"; FormProductUDF reads both fields, and they stay null until this
        /// runs.
        /// </summary>
        private void InitializeDefaults()
        {
            WindowInteropHelper window = new WindowInteropHelper(Application.Current.MainWindow);
            if (window != null)
            {
                IntPtr handle = window.Handle;
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(handle);

                screenResolution = screen.Bounds.Width + "x" + screen.Bounds.Height;
                colorDepth = screen.BitsPerPixel.ToString();
            }
        }

        public void showDevTools()
        {
            this.webPlayer.ShowDevTools();
        }

        /// <summary>
        /// Ends the progress started in the constructor or elsewhere, then records the rendered
        /// page as a screen launch.
        /// </summary>
        public void onPageRender(string pageId)
        {
            EventManager.EventMediator.Publish(Mediator.Events.EndProgress, this, new ProgressEventArgs());
            SendMetricsOnPageRender(pageId);
        }

        /// <summary>
        /// Opens the link only when source is exactly "external" (a case-sensitive match) and the
        /// URL is absolute http or https; any other link is ignored here.
        /// </summary>
        public void onLinkClick(string mimetype, string url, string source)
        {
            if (source == "external")
            {
                Uri linkUri;
                if (Uri.TryCreate(url, UriKind.Absolute, out linkUri)
                    && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(url);
                }
            }
        }

        /// <summary>
        /// A missing key falls back to "false", and bool.TryParse leaves autoShowDevTools false for
        /// unparseable text, so dev tools open only for a case-insensitive "true".
        /// </summary>
        public void onBrowserLoadComplete()
        {
            EventManager.EventMediator.Publish(Mediator.Events.FuegoPlayer.FuegoPlayerLoaded, this, new EventArgs());
            bool autoShowDevTools = false;
            bool.TryParse(ConfigurationUtil.GetString(AutoShowDevToolsOnStart, "false"), out autoShowDevTools);
            if (autoShowDevTools)
                { showDevTools(); }
        }

        /// <summary>
        /// StartProgress comes before Register, and EndProgress sits in finally, so the indicator
        /// is cleared even if Register throws; the exception still propagates to the caller.
        /// </summary>
        public void onTopicComplete(string status, string data)
        {

            EventManager.EventMediator.Publish(Mediator.Events.StartProgress, this, new ProgressEventArgs("Please wait, Registration in progress ..."));
            try
            {
                Register(data);
            }
            finally
            {
                EventManager.EventMediator.Publish(Mediator.Events.EndProgress, this, new ProgressEventArgs());
            }
        }
        /// <summary>
        /// Submits the form with action "process" and page "2". On Success it copies the
        /// registration id, date and customer number from Details into the RegistrationModel.Data
        /// that PerformRegSvcInteraction just replaced, then navigates Next. Any other status logs
        /// the message and navigates to the Last step.
        /// </summary>
        private void Register(string data)
        {
            ResponseModel response = PerformRegSvcInteraction(data, "process", "2");

            // Called with isRegisterAction true, so only here can a Success status map to
            // ExitCode.Successful.
            SetApplicationExitCode(response.Status, true);

            ApplicationMetrics.Registration_Service.SendMetrics(response);

            if (response.Status == ResponseModel.ResponseCode.Success)
            {
                RegistrationResponse output = JsonConvert.DeserializeObject<RegistrationResponse>(response.Content.Details);
                RegistrationModel.Data.PersonalInfo.RegistrationInfo.RegistrationId = output.RegistrationId;
                RegistrationModel.Data.PersonalInfo.RegistrationInfo.RegisteredDate = output.RegistrationDate;
                RegistrationModel.Data.PersonalInfo.RegistrationInfo.CustomerNumber = output.CustomerNumber;
                EventManager.EventMediator.Publish(Mediator.Events.Navigate.NavigateAction, null, new NavigateEventArgs(FlowAction.Next));
            }
            else
            {
                Log.Error(TAG, "Json Deserialization Error: " + response.Message);
                if (response.Content != null && !string.IsNullOrEmpty(response.Content.Details))
                {
                    Log.Error(TAG, "Content: " + response.Content.Details);
                }
                EventManager.EventMediator.Publish(Mediator.Events.Navigate.NavigateAction, null, new NavigateEventArgs(FlowAction.Last));
            }
        }

        /// <summary>
        /// Maps a service status to an exit code and publishes it. Each call publishes, so a later
        /// registration overrides the code sent by an earlier validation. Traces: Success with
        /// isRegisterAction true gives Successful, but Success with false keeps the
        /// GeneralProductFailure default. InvalidUserInput and MissingInput give
        /// GeneralProductFailure, and every other status gives TTDFailure.
        /// </summary>
        private void SetApplicationExitCode(ResponseModel.ResponseCode status, bool isRegisterAction)
        {
            AppConstants.ExitCode returnCode = AppConstants.ExitCode.GeneralProductFailure;

            switch (status)
            {
                case ResponseModel.ResponseCode.Success:
                    if (isRegisterAction)
                    {
                        returnCode = AppConstants.ExitCode.Successful;
                    }
                    break;

                case ResponseModel.ResponseCode.Failure_InvalidUserInput:
                case ResponseModel.ResponseCode.Failure_MissingInput:
                    returnCode = AppConstants.ExitCode.GeneralProductFailure;
                    break;

                case ResponseModel.ResponseCode.Failure_InstallTypeNotFound:
                case ResponseModel.ResponseCode.Failure_NoApplicationshortName:
                default:
                    returnCode = AppConstants.ExitCode.TTDFailure;
                    break;
            }
            EventManager.EventMediator.Publish(Mediator.Events.ExitCode, this, new ExitCodeEventArgs(returnCode));
        }

        public void logInfo(string message)
        {
            Log.Info(TAG, message);
        }

        /// <summary>
        /// Besides logging, it clears the progress indicator so a reported error does not leave it
        /// spinning.
        /// </summary>
        public void logError(string message)
        {
            Log.Error(TAG, message);
            EventManager.EventMediator.Publish(Mediator.Events.EndProgress, this, new ProgressEventArgs());
        }

        /// <summary>
        /// Builds and posts the service form, and it is shared by validation and registration. Side
        /// effect: RegistrationModel.Data is replaced with the parsed input before anything is
        /// sent, so callers read the new data afterwards. JObject.Parse throws if data is not a
        /// JSON object.
        /// </summary>
        public ResponseModel PerformRegSvcInteraction(string data, string action, string page)
        {
            // Parse and validate the Json formatted string.
            RegistrationModel.Data = JsonConvert.DeserializeObject<RegistrationModel.RegistrationData>(JObject.Parse(data).ToString());

            // modelData is never filled, so it is posted as an empty object "{}".
            JObject formData = new JObject();
            JObject modelData = new JObject();

            formData["Action"] = action;

            formData["FNAME"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.FirstName;
            formData["LNAME"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.LastName;

            formData["ADDRESS1"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.AddressLine1;
            formData["ADDRESS2"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.AddressLine2;
            formData["CITY"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.City;
            // Province is sent only for Canada, the United Kingdom and the United States; every
            // other country gets an empty string, which validateRegistrationData mirrors by
            // writing a blank province back.
            if (RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country == Country.Canada
                || RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country == Country.UnitedKingdom
                || RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country == Country.UnitedStates)
            {
                formData["PROVINCE"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.Province;
            }
            else
            {
                formData["PROVINCE"] = "";
            }

            formData["COUNTRY"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country;
            // Canada reads CanadaZipCode, and every other country reads NonCanadaZipCode.
            formData["POSTAL"] = (RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country == Country.Canada) ? RegistrationModel.Data.PersonalInfo.RegistrationInfo.CanadaZipCode : RegistrationModel.Data.PersonalInfo.RegistrationInfo.NonCanadaZipCode;
            
            // For Canada and the United States, only parentheses and spaces are stripped, not
            // hyphens: "(555) 123 4567" becomes "5551234567". Other countries use
            // NonCanUSPhoneNumber unchanged. A null or empty number leaves both phone fields
            // unset.
            string phoneNumber = null;
            if (RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country == Country.Canada
                || RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country == Country.UnitedStates)
            {
                if (!string.IsNullOrEmpty(RegistrationModel.Data.PersonalInfo.RegistrationInfo.CanUSPhoneNumber))
                {
                    phoneNumber = RegistrationModel.Data.PersonalInfo.RegistrationInfo.CanUSPhoneNumber.Replace("(", "").Replace(")", "").Replace(" ", "");
                }
            }
            else
            {
                phoneNumber = RegistrationModel.Data.PersonalInfo.RegistrationInfo.NonCanUSPhoneNumber;
            }
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                // The first up to three characters become the area code and the rest the number:
                // "5551234567" gives "555" and "1234567". "12" gives "12" and an empty number
                // because areaCount equals the length.
                int areaCount = phoneNumber.Length > 3 ? 3 : phoneNumber.Length;
                formData["DAYPHONEAREA"] = phoneNumber.Substring(0, areaCount);
                formData["DAYPHONE"] = (areaCount < phoneNumber.Length) ? phoneNumber.Substring(areaCount) : string.Empty;
            }
            formData["EMAIL"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.Email;

            formData["purch_date"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.PurchaseDetails.PurchaseMonth;
            formData["number_years_prod_used"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.PurchaseDetails.UsageYears;
            formData["purch_from"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.PurchaseDetails.PurchasePlace;

            formData["ADDRESSVALIDATIONSTATUS"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.AddressValidationStatus;
            formData["ADDRESSVALIDATIONDATE"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.AddressValidationDate;
            formData["EMAILVALIDATIONSTATUS"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.EmailValidationStatus;
            formData["EMAILVALIDATIONDATE"] = RegistrationModel.Data.PersonalInfo.RegistrationInfo.EmailValidationDate;

            formData["page"] = page;
            // ProdUDF keeps the backslash-escaped quotes from FormProductUDF, while ProdUDFReferer
            // drops the backslashes, e.g. \'ScreenRes|1920x1080\' becomes 'ScreenRes|1920x1080'.
            formData["ProdUDF"] = FormProductUDF();
            formData["ProdUDFReferer"] = formData["ProdUDF"].ToString().Replace("\\", string.Empty);
            formData["ProdFamily"] = EnvironmentData.GetValue("ApplicationShortName");
            formData["ProdCountry"] = EnvironmentData.GetValue("PRODCOUNTRY");
            formData["ProdLang"] = EnvironmentData.GetValue("PRODLANG");
            formData["ProdYear"] = EnvironmentData.GetValue("TAX_YEAR");
            formData["ProdType"] = EnvironmentData.GetValue("PRODTYPE").ToUpper();
            formData["ProdSvcType"] = EnvironmentData.GetValue("PRODSKU");
            formData["ProdOS"] = EnvironmentData.GetValue("Platform");
            formData["ProdRelVer"] = EnvironmentData.GetValue("PRODVER");
            formData["ProdBuild"] = EnvironmentData.GetValue("PRODBUILD");
            formData["ProdIKC"] = EnvironmentData.GetValue("License");

            // Takes the first IPv4 address of the local host; First throws
            // InvalidOperationException if the host has none, which aborts the whole call.
            formData["INTIP"] = Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(address => address.AddressFamily == AddressFamily.InterNetwork).ToString();   //IPv4

            // The post is synchronous, so the calling thread waits for the service reply, which is
            // then deserialized into a ResponseModel.
            string stringResponse = Intuit.Dalvevik.ServiceBusWindows.ServiceBus.SyncPost(ServiceConstants.END_POINTS.RegistrationService.ToString(), formData.ToString(), modelData.ToString(), string.Empty);
            return JsonConvert.DeserializeObject<ResponseModel>(stringResponse);
        }

        /// <summary>
        /// Builds comma-separated name|value pairs, each wrapped in the two-character verbatim
        /// quote backslash plus apostrophe. With a 1920x1080 screen at 32 bits the string starts
        /// \'ScreenRes|1920x1080\',\'ColorDepth|32\', followed by the three environment flags and a
        /// fixed Archery pair.
        /// </summary>
        private string FormProductUDF()
        {
            StringBuilder builder = new StringBuilder();
            string quote = @"\'";
            char comma = ',';
            builder.AppendFormat("{0}{1}|{2}{3}", quote, "ScreenRes", screenResolution, quote);
            builder.AppendFormat("{0}{1}{2}|{3}{4}", comma, quote, "ColorDepth", colorDepth, quote);
            builder.AppendFormat("{0}{1}FailedIA|{2}{3}", comma, quote, EnvironmentData.GetValue("FailedIA"), quote);
            builder.AppendFormat("{0}{1}FailedInstall|{2}{3}", comma, quote, EnvironmentData.GetValue("FailedInstall"), quote);
            builder.AppendFormat("{0}{1}BackupInstall|{2}{3}", comma, quote, EnvironmentData.GetValue("BackupInstall"), quote);
            builder.AppendFormat("{0}{1}Archery|1{2}", comma, quote, quote);

            return builder.ToString();
        }

        /// <summary>
        /// Sends the form with action "validate" and no page, and reports the status with
        /// isRegisterAction false. On Success it writes the service's corrected values back into
        /// the page through setData calls and does not navigate. On failure it navigates to the
        /// Last step. The progress indicator is cleared in finally either way.
        /// </summary>
        public void validateRegistrationData(string data)
        {
            EventManager.EventMediator.Publish(Mediator.Events.StartProgress, this, new ProgressEventArgs("Validating Data ..."));
            try
            {
                ResponseModel response = PerformRegSvcInteraction(data, "validate", string.Empty);

                SetApplicationExitCode(response.Status, false);
                ApplicationMetrics.Validation_Service.SendMetrics(response);

                if (response.Status == ResponseModel.ResponseCode.Success)
                {
                    ValidationResponse output = JsonConvert.DeserializeObject<ValidationResponse>(response.Content.Details);

                    // Address lines are trimmed and written only when present; City is written
                    // untrimmed and also only when present.
                    if (!string.IsNullOrEmpty(output.AddressLine1))
                    {
                        webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.AddressLine1", output.AddressLine1.Trim());
                    }

                    if (!string.IsNullOrEmpty(output.AddressLine2))
                    {
                        webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.AddressLine2", output.AddressLine2.Trim());
                    }

                    if (!string.IsNullOrEmpty(output.City))
                    {
                        webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.City", output.City);
                    }
                    // Writes a single space as province for countries outside Canada, the United
                    // Kingdom and the United States, matching the empty province that
                    // PerformRegSvcInteraction sent for them.
                    if (RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country != Country.Canada
                        && RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country != Country.UnitedKingdom
                        && RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country != Country.UnitedStates)
                    {
                        webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.Province", " ");
                    }
                    // The postal code goes back to the field PerformRegSvcInteraction read it from.
                    if (RegistrationModel.Data.PersonalInfo.RegistrationInfo.Country == Country.Canada)
                    { 
                        webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.CanadaZipCode", output.Postal);
                    }
                    else
                    { 
                        webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.NonCanadaZipCode", output.Postal);
                    }
                    // Validation dates and statuses are written back without a presence check, so
                    // a missing value is still sent to the page.
                    webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.AddressValidationDate", output.AddressValidationDate);
                    webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.AddressValidationStatus", output.AddressValidationStatus);
                    webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.EmailValidationDate", output.EmailValidationDate);
                    webPlayer.ExecuteJavascriptAsync(this.setDataModelJSMethodName, "registration.PersonalInfo.EmailValidationStatus", output.EmailValidationStatus);
                }
                else
                {
                    Log.Error(TAG, "Json Deserialization Error: " + response.Message);
                    if (response.Content != null && !string.IsNullOrEmpty(response.Content.Details))
                    {
                        Log.Error(TAG, "Content: " + response.Content.Details);
                    }
                    EventManager.EventMediator.Publish(Mediator.Events.Navigate.NavigateAction, null, new NavigateEventArgs(FlowAction.Last));
                }
            }
            finally
            {
                EventManager.EventMediator.Publish(Mediator.Events.EndProgress, this, new ProgressEventArgs());
            }
        }

        /// <summary>
        /// Records one screen launch metric per call, tagged with the Fuego screen type.
        /// </summary>
        public void SendMetricsOnPageRender(string pageName)
        {
            ApplicationMetrics.Application_ScreenLaunch.SendMetrics(pageName, this.ScreenType_Fuego); 
        }
    }
}
