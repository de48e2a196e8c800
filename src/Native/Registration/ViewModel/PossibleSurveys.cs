/*
 * Builds one retail personal survey of two questions, each with a fixed string id and a set of
 * answers keyed by fixed string ids. Only the prompt and answer texts come from the locale
 * manager, so the ids are the same whatever language the texts are in. All of the work happens in
 * the constructor, and callers then read the finished survey through RetailSurveyPersonal.
 */
using Intuit.Dalvevik.Ttd.Models.RegistrationModel;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;

namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel
{
    public class PossibleSurveys
    {
        /// <summary>
        /// Assigned only in the constructor, so the survey is complete before any caller can read
        /// it, and no caller can swap it for another survey.
        /// </summary>
        public SurveyQuestions RetailSurveyPersonal { get; private set; }

        //Surveys need to be constructed to contain all possible values listed for server side
        public PossibleSurveys(LocaleManager localeManagerProp)
        {

            // The survey id and every question and answer id are literal strings; only the texts
            // fetched below change with the locale.
            RetailSurveyPersonal = new SurveyQuestions("350");
            // The first question gets seven answers, each added under its id with its localized
            // text.
            Question q = new Question(localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1), "3701");
            q.Answers.Add("12502", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1_A1));
            q.Answers.Add("12503", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1_A2));
            q.Answers.Add("12504", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1_A3));
            q.Answers.Add("12505", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1_A4));
            q.Answers.Add("12506", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1_A5));
            q.Answers.Add("12507", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1_A6));
            q.Answers.Add("12508", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q1_A7));
            // This Add must come before the next assignment to q, because q is reused for the
            // second question and the first would otherwise never reach the list.
            RetailSurveyPersonal.Questions.Add(q);

            // The second question follows the same pattern with thirteen answers.
            q = new Question(localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2), "3702");
            q.Answers.Add("12512", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A1));
            q.Answers.Add("12513", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A2));
            q.Answers.Add("12514", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A3));
            q.Answers.Add("12515", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A4));
            q.Answers.Add("12516", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A5));
            q.Answers.Add("12517", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A6));
            q.Answers.Add("12518", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A7));
            q.Answers.Add("12519", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A8));
            q.Answers.Add("12520", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A9));
            q.Answers.Add("12521", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A10));
            q.Answers.Add("12522", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A11));
            q.Answers.Add("12523", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A12));
            q.Answers.Add("12524", localeManagerProp.GetString(LocaleKeyDefinitions.Registration_Q2_A13));
            RetailSurveyPersonal.Questions.Add(q);
        }
    }
}
