using System.Collections.Generic;

namespace Intuit.Dalvevik.Ttd.Models.RegistrationModel
{
    /// <summary>
    /// A survey question: its shown text, its id and its answers as answer id to shown text; an
    /// answer id may be added once only.
    /// </summary>
    public class Question
    {
        public Question(string text, string id)
        {
            Text = text;
            Id = id;
            Answers = new Dictionary<string, string>();
        }

        public string Text { get; private set; }

        public string Id { get; private set; }

        public Dictionary<string, string> Answers { get; private set; }
    }
}
