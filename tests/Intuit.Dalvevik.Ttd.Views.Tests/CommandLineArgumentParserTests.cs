/*
 * Checks how launch arguments, given as alternating key and value words, are parsed into the
 * environment store. The values each launch string leaves are read back through EnvironmentData,
 * including defaults for keys that were not given, such as TAX_YEAR 2023.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views.ArgumentParser;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class CommandLineArgumentParserTests
    {
        [Fact]
        public void LaunchArgumentsAreStoredWithShortTaxYear()
        {
            TestLaunch.Parse("PRODVER 5.1");

            Assert.Equal("2023", EnvironmentData.GetValue("TAX_YEAR"));
            // SHORT_TAX_YEAR is derived from the last two characters of the four-character year,
            // so 2023 gives 23.
            Assert.Equal("23", EnvironmentData.GetValue("SHORT_TAX_YEAR"));
            Assert.Equal("HostApp", EnvironmentData.GetValue(EnvironmentData.SourceApplicationKey));
            Assert.Equal("5.1", EnvironmentData.GetValue("PRODVER"));
        }

        [Theory]
        [InlineData("TAX_YEAR 2023 Unknown 1")]
        [InlineData("TAX_YEAR 2023 PRODLANG")]
        [InlineData("")]
        public void UnknownKeyOddCountAndNoArgumentsAreRefused(string arguments)
        {
            var parser = CommandLineArgumentParser.GetInstance();
            Assert.Throws<Exception>(() => parser.Parse(arguments.Length == 0 ? new string[0] : arguments.Split(' ')));
            Assert.Throws<Exception>(() => parser.Parse(new List<KeyValuePair<string, string>>()));
        }

        [Fact]
        public void DefaultsComeBackInTheirOwnCasing()
        {
            // The values are given in lower case but are read back in upper case.
            TestLaunch.Parse("PRODCOUNTRY ca PRODLANG en ApplicationShortName tt");

            Assert.Equal("CA", EnvironmentData.GetValue("PRODCOUNTRY"));
            Assert.Equal("EN", EnvironmentData.GetValue("PRODLANG"));
            Assert.Equal("TT", EnvironmentData.GetValue("ApplicationShortName"));
        }

        [Fact]
        public void ShortTaxYearIsSetOnlyFromAFourCharacterYear()
        {
            TestLaunch.Parse();
            // A two-character year is stored as given but does not set the short year, which keeps
            // the 23 left by the default launch just before. The 1999 launch then sets it to 99.
            TestLaunch.Parse("TAX_YEAR 23");

            Assert.Equal("23", EnvironmentData.GetValue("TAX_YEAR"));
            Assert.Equal("23", EnvironmentData.GetValue("SHORT_TAX_YEAR"));
            TestLaunch.Parse("TAX_YEAR 1999");
            Assert.Equal("99", EnvironmentData.GetValue("SHORT_TAX_YEAR"));
            // Parsing with no arguments again leaves the default launch values in place for later
            // tests.
            TestLaunch.Parse();
        }
    }
}
