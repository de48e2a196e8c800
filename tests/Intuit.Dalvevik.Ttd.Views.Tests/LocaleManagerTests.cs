/*
 * Checks that a single locale manager instance follows the current launch language, switching
 * between French and English text as the launch changes, and returns null for an unknown key.
 */
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class LocaleManagerTests
    {
        [Fact]
        public void DialogTextsFollowTheLaunchLanguage()
        {
            var locale = new LocaleManager();

            TestLaunch.Parse("PRODLANG FR");
            Assert.Equal("Continuer", locale.GetString(LocaleKeyDefinitions.ChangeLicenceContinue));

            TestLaunch.Parse();
            Assert.Equal("Continue", locale.GetString(LocaleKeyDefinitions.ChangeLicenceContinue));
            Assert.Null(locale.GetString("NoSuchKey"));
        }
    }
}
