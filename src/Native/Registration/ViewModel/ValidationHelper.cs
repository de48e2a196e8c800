using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel
{
    /// <summary>
    /// Input filters of the registration form: typed text is let through only when it passes.
    /// </summary>
    public static class ValidationHelper
    {
        #region Fields

        private static readonly Regex NumberText = new Regex(@"^[0-9]+\z");
        private static readonly Regex AlphaNumericText = new Regex(@"^[A-Za-z0-9]+\z");

        #endregion

        #region Methods

        /// <summary>
        /// True when the text is one or more digits 0-9.
        /// </summary>
        public static bool IsNumberText(string text)
        {
            return NumberText.IsMatch(text);
        }

        /// <summary>
        /// True when the text is one or more ASCII letters or digits.
        /// </summary>
        public static bool IsAlphaNumericText(string text)
        {
            return AlphaNumericText.IsMatch(text);
        }

        #endregion
    }
}
