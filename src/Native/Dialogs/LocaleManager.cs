using System;
using System.Globalization;
using System.Resources;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.Controllers;

namespace Intuit.Dalvevik.Ttd.Views.Native.Dialogs
{
    /// <summary>
    /// Looks up the dialog texts in the language of the dialog context: French for "FR", English
    /// otherwise.
    /// </summary>
    public class LocaleManager
    {
        #region Constants

        /// <summary>
        /// To track the instance of the class across logs.
        /// </summary>
        private static readonly string TAG = typeof(LocaleManager).ToString();

        private const string FRENCH = "FR";

        #endregion

        #region Methods

        /// <summary>
        /// The text for the key, read at each call so a change of language shows at once; null when
        /// the key has no text.
        /// </summary>
        public string GetString(string key)
        {
            string language = DialogController.Instance.dialogContext.Language;
            ResourceManager strings = string.Equals(language, FRENCH, StringComparison.OrdinalIgnoreCase)
                ? assets.locale.fr.DialogStrings.ResourceManager
                : assets.locale.en.DialogStrings.ResourceManager;

            string text = strings.GetString(key, CultureInfo.InvariantCulture);
            if (text == null)
            {
                Log.Error(TAG, "No " + language + " text for the key " + key);
            }
            return text;
        }

        #endregion
    }
}
