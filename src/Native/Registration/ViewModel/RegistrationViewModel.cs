/*
 * Collects the registration entries and survey answers bound from the dialog, and on submit posts
 * them as one JSON form to the registration service over the service bus, naming the server
 * endpoint in a separate JSON parameter. The reply is a ResponseModel whose Details carry the
 * registration output, and only a non-empty registration id counts as registered. Submit raises
 * ShowProgress before the call, then CloseProgress and RegistrationCompleted after it, whether the
 * call succeeded, was refused or threw. When SubmitCommand starts it, all of these events are
 * raised on a worker thread, so handlers that touch the UI must switch to the UI thread.
 */
namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Intuit.Dalvevik.ServiceBusWindows;
    using Intuit.Dalvevik.Ttd.Models.RegistrationModel;
    using Intuit.Dalvevik.Ttd.Platform.Services;
    using Intuit.Dalvevik.Ttd.Platform.Services.Util;
    using Intuit.Dalvevik.Ttd.Services.Models;
    using Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator;
    using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// View model of the native registration dialog: the entries, the survey and the progress
    /// state; it sends the form to the registration server through the registration service, with
    /// the field names the web registration page sends.
    /// </summary>
    public class RegistrationViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// To track the instance of the class across logs.
        /// </summary>
        private static readonly string TAG = typeof(RegistrationViewModel).ToString();

        /// <summary>
        /// Not part of the form: it is sent as the "endpoint" value of the call's parameter object.
        /// </summary>
        private readonly string registrationUrl;
        private bool showProgressBar;
        private RelayCommand submitCommand;
        private RelayCommand cancelCommand;

        #endregion

        #region Events

        /// <summary>
        /// Raised after each submission with true when the server registered the form.
        /// </summary>
        public event Action<bool> RegistrationCompleted;
        /// <summary>
        /// Raised at the start of each submission, before the form is built.
        /// </summary>
        public event Action ShowProgress;
        /// <summary>
        /// Raised after the call returns or fails, always before RegistrationCompleted.
        /// </summary>
        public event Action CloseProgress;
        /// <summary>
        /// Raised only by CancelCommand; the view model closes nothing itself.
        /// </summary>
        public event Action CloseDialog;

        #endregion

        #region Constructor

        /// <summary>
        /// url is the registration server's endpoint the form is posted to.
        /// </summary>
        public RegistrationViewModel(string url)
        {
            registrationUrl = url;
            // The survey set is given this view model's locale manager.
            Surveys = new PossibleSurveys(LocaleManagerProp);
            // Starts empty, so a question with no chosen answer is absent from the posted answers.
            SurveyAnswers = new Dictionary<string, string>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Entries are posted exactly as bound; nothing here checks or trims them.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }

        public PossibleSurveys Surveys { get; private set; }

        /// <summary>
        /// The chosen answers: question id to answer id.
        /// </summary>
        public Dictionary<string, string> SurveyAnswers { get; private set; }

        /// <summary>
        /// Set by the server when it registered the form.
        /// </summary>
        public string RegistrationId { get; private set; }
        /// <summary>
        /// Set together with RegistrationId from a successful reply; a later refused submission
        /// leaves both values as they were.
        /// </summary>
        public string CustomerNumber { get; private set; }

        /// <summary>
        /// True while a submission runs; submitting is disabled meanwhile.
        /// </summary>
        public bool ShowProgressBar
        {
            get
            {
                return showProgressBar;
            }
            set
            {
                showProgressBar = value;
                OnPropertyChanged(nameof(ShowProgressBar));
                // Re-queries SubmitCommand's CanExecute so the submit button follows the bar; this
                // does nothing before the command is first read.
                submitCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Submits on a worker thread, so the dialog stays responsive.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                if (submitCommand == null)
                {
                    // Task.Run returns at once and Submit's bool result is dropped, so the view
                    // learns the outcome only through the events. Submit never sets
                    // ShowProgressBar itself, so submitting is blocked during a run only once a
                    // listener, such as a ShowProgress handler, sets it.
                    submitCommand = new RelayCommand(() => Task.Run(() => Submit()), () => !ShowProgressBar);
                }
                return submitCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(() => CloseDialog?.Invoke());
                }
                return cancelCommand;
            }
        }

        #endregion

        #region Texts

        /// <summary>
        /// Each label is looked up at every read and is null when its key has no text.
        /// </summary>
        public string RegistrationFirstName
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationFirstName);
            }
        }

        public string RegistrationLastName
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationLastName);
            }
        }

        public string RegistrationAddress
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationAddress);
            }
        }

        public string RegistrationCity
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationCity);
            }
        }

        public string RegistrationProvince
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationProvince);
            }
        }

        public string RegistrationCountry
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationCountry);
            }
        }

        public string RegistrationPostalCode
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationPostalCode);
            }
        }

        public string RegistrationPhone
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationPhone);
            }
        }

        public string RegistrationEmail
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationEmail);
            }
        }

        public string RegistrationContinue
        {
            get
            {
                return LocaleManagerProp.GetString(LocaleKeyDefinitions.RegistrationContinue);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Posts the form to the registration service through the service bus; a refusal or a
        /// missing reply is logged and gives false. Progress is shown around the call and
        /// RegistrationCompleted tells the outcome.
        /// </summary>
        public bool Submit()
        {
            // Raised before anything in the method can throw, so a listener always sees
            // CloseProgress afterwards.
            ShowProgress?.Invoke();
            // Stays false on a refusal, on an exception and on a success reply with an empty id.
            bool registered = false;
            try
            {
                // The key names are the ones the web registration page sends. The product fields
                // come from EnvironmentData, and the survey goes as a nested object holding the
                // retail personal survey id and the answer map, e.g.
                // "Survey":{"Id":…,"Answers":{"q1":"a2"}}.
                JObject form = new JObject
                {
                    { "Action", "process" },
                    { "FNAME", FirstName },
                    { "LNAME", LastName },
                    { "ADDRESS1", Address },
                    { "CITY", City },
                    { "PROVINCE", Province },
                    { "COUNTRY", Country },
                    { "POSTAL", PostalCode },
                    { "DAYPHONE", Phone },
                    { "EMAIL", Email },
                    { "ProdFamily", EnvironmentData.GetValue("ApplicationShortName") },
                    { "ProdCountry", EnvironmentData.GetValue("PRODCOUNTRY") },
                    { "ProdLang", EnvironmentData.GetValue("PRODLANG") },
                    { "ProdYear", EnvironmentData.GetValue("TAX_YEAR") },
                    { "ProdType", EnvironmentData.GetValue("PRODTYPE") },
                    { "Survey", new JObject { { "Id", Surveys.RetailSurveyPersonal.Id }, { "Answers", JObject.FromObject(SurveyAnswers) } } }
                };
                // SyncPost blocks this thread until the reply arrives. Its arguments are the
                // service name, the form text, the parameter object holding the server endpoint,
                // and an empty string.
                string reply = ServiceBus.SyncPost(ServiceConstants.END_POINTS.RegistrationService.ToString(), form.ToString(),
                    new JObject { { "endpoint", registrationUrl } }.ToString(), string.Empty);
                // A null reply throws here, and an empty one yields null and throws at the Status
                // read; both land in the catch and give false.
                ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(reply);
                // Any other status, including a number outside the enum, takes the refusal branch.
                if (response.Status == ResponseModel.ResponseCode.Success)
                {
                    // Details is JSON text, so it is parsed a second time into the registration
                    // output.
                    RegistrationResponse output = JsonConvert.DeserializeObject<RegistrationResponse>(response.Content.Details);
                    RegistrationId = output.RegistrationId;
                    CustomerNumber = output.CustomerNumber;
                    // For example, a Details of {"RegistrationId":""} still gives false.
                    registered = !string.IsNullOrEmpty(RegistrationId);
                    Log.Info(TAG, "Registered as " + RegistrationId);
                }
                else
                {
                    Log.Error(TAG, "Registration refused (" + response.Status + "): " + response.Message);
                }
            }
            catch (Exception ex)
            {
                // Catching every exception lets the progress close and the outcome be reported
                // below.
                Log.Error(TAG, "Error on registration submission", ex);
            }

            // Progress closes before the outcome is announced, so a RegistrationCompleted handler
            // finds it already gone.
            CloseProgress?.Invoke();
            RegistrationCompleted?.Invoke(registered);
            return registered;
        }

        #endregion
    }
}
