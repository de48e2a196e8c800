/*
 * Checks that the licence key and salt are built from the machine code, and that text encrypted
 * with that key comes back only when the same key is used to decrypt it.
 */
using System.Text;
using Intuit.Dalvevik.Ttd.Kernel;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void LicenceTextRoundTripsOnlyWithTheMachineKey()
        {
            TestLaunch.Parse();
            byte[] key = CommonUtilities.LicenseEncryptionKey();
            // The key is the machine code followed by TT2023, in UTF-8. The salt is the first 32
            // characters of the machine code.
            Assert.Equal(Encoding.UTF8.GetBytes(TestLaunch.MachineCode + "TT2023"), key);
            Assert.Equal(TestLaunch.MachineCode.Substring(0, 32), Encoding.UTF8.GetString(CommonUtilities.LicenseEncryptionSalt()));

            string encrypted = Encryption.Encrypt("License=LIC-1;Activated=true", key);

            Assert.NotEqual("License=LIC-1;Activated=true", encrypted);
            Assert.Equal("License=LIC-1;Activated=true", Encryption.Decrypt(encrypted, key));
            string other = null;
            var failure = Record.Exception(() => other = Encryption.Decrypt(encrypted, Encoding.UTF8.GetBytes("another key")));
            // A wrong key may either throw or return other text; either outcome passes.
            Assert.True(failure != null || other != "License=LIC-1;Activated=true");
        }
    }
}
