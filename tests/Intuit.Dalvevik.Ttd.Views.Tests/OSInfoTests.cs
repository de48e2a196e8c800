/*
 * Checks that OSInfo's version flags agree with the major and minor numbers of its own version
 * string: XP at major 5 or below, Windows 10 at major 10, and Windows 7 at 6.1.
 */
using System;
using Intuit.Dalvevik.Ttd.Views.Util;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class OSInfoTests
    {
        [Fact]
        public void WindowsVersionFlagsFollowTheVersion()
        {
            var version = new Version(OSInfo.VersionString);

            Assert.NotNull(OSInfo.WindowsVersion);
            Assert.Equal(version.Major <= 5, OSInfo.IsXP);
            Assert.Equal(version.Major == 10, OSInfo.IsWin10);
            Assert.Equal(version.Major == 6 && version.Minor == 1, OSInfo.IsWin7);
        }
    }
}
