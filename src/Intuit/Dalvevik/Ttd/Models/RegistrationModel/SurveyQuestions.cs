using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Models.RegistrationModel
{
    /// <summary>
    /// A survey: its id, as the registration server knows it, and its questions in display order.
    /// </summary>
    public class SurveyQuestions
    {
        public SurveyQuestions(string id)
        {
            Id = id;
            Questions = new List<Question>();
        }

        public string Id { get; private set; }

        public List<Question> Questions { get; private set; }
    }
}
