/*
 * Holds shared helpers for the license and entitlement files. The static constructor reads the
 * machine code, application short name and tax year from EnvironmentData once, and the key, IV and
 * salt methods turn those values into bytes for encryption. The path helpers build file paths
 * under the common application data folder and create that folder on demand; each backup file is
 * named with a leading tilde. It also moves files, makes Unix-second timestamps and cuts a
 * substring between two delimiters.
 */
using System;
using System.IO;
using System.Text;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Views
{
    internal class CommonUtilities
    {
        /// <summary>
        /// Full type name, used as the tag on log entries.
        /// </summary>
        private static readonly string TAG = typeof (CommonUtilities).ToString();
        private static readonly string MACHINE_ID = null;
        private static readonly string TAX_YEAR_4DIGIT = null;
        private static readonly string APP_NAME = null;

        private const string DEFAULT_LICENSE_FILE_NAME = "Licensing.prop";
        private const string DEFAULT_BACKUP_LICENSE_FILE_NAME = "~Licensing.prop";
        private const string DEFAULT_ENTITLEMENT_FILE_NAME = "Entitlement.xml";
        private const string DEFAULT_BACKUP_ENTITLEMENT_FILE_NAME = "~Entitlement.xml";
        private const string COMPANY_NAME = "Intuit Canada";

        /// <summary>
        /// Runs once, before the first use of any member, and replaces the null initial values.
        /// After that, the three values stay fixed for the process, so later changes in
        /// EnvironmentData are not seen here.
        /// </summary>
        static CommonUtilities()
        {
            MACHINE_ID = EnvironmentData.GetValue("MachineCode");
            APP_NAME = EnvironmentData.GetValue("ApplicationShortName");
            TAX_YEAR_4DIGIT = EnvironmentData.GetValue("TAX_YEAR");
        }

        /// <summary>
        /// Moves the file only when it exists and the target is not blank; otherwise it returns
        /// quietly. Any exception from File.Move, such as an existing target file, is logged and
        /// swallowed, so callers cannot tell a failed move from a skipped one.
        /// </summary>
        public static void MoveFileToLocation(string originalFilePath, string backupFilePath)
        {
            try
            {
                if (!File.Exists(originalFilePath))
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(backupFilePath))
                {
                    return;
                }

                File.Move(originalFilePath, backupFilePath);
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "Error on move file to location.\n" + ex.Message);
            }
        }

        public static byte[] LicenseEncryptionKey()
        {
            // String concatenation treats null as empty, so a missing value gives shorter key
            // bytes instead of throwing.
            return Encoding.UTF8.GetBytes(MACHINE_ID + APP_NAME + TAX_YEAR_4DIGIT);
        }

        public static byte[] LicenseEncryptionIV()
        {
            // Needs MACHINE_ID to have at least 16 characters, or Substring throws; 16 ASCII
            // characters give the 16 bytes of one AES block.
            return Encoding.UTF8.GetBytes(MACHINE_ID.Substring(0, 16));
        }

        public static byte[] LicenseEncryptionSalt()
        {
            // Needs MACHINE_ID to have at least 32 characters, or Substring throws. Encryption
            // uses these bytes as the PBKDF2 salt and as the input to GetSaltSize.
            return Encoding.UTF8.GetBytes(MACHINE_ID.Substring(0, 32));
        }

        public static string GenerateTimeStamp()
        {
            // Subtraction ignores DateTime.Kind, so converting to UTC first gives seconds since
            // the Unix epoch.
            TimeSpan timeSpan = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
            // The cast truncates, so a span of 90.7 seconds becomes "90".
            long expiryTime = (long)timeSpan.TotalSeconds;
            return expiryTime.ToString();
        }

        public static string GetProgramDataFilePath(string fileName)
        {
            string commonAppDataFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Builds common application data, then the company folder, then the folder named by
            // the SourceApplicationKey value, then fileName.
            string licenseFilePath = Path.Combine( commonAppDataFilePath, COMPANY_NAME, EnvironmentData.GetValue( EnvironmentData.SourceApplicationKey), fileName);

            // Creates the folder when neither the file nor its folder exists, so callers can write
            // to the path straight away; the file itself is not created.
            if (!File.Exists(licenseFilePath) && !Directory.Exists(Path.GetDirectoryName(licenseFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(licenseFilePath));
            }

            return licenseFilePath;
        }

        /// <summary>
        /// Get the file path for the licensing.prop file based on the path the 
        /// Programs located
        /// </summary>
        /// <param name="isBackup"></param>
        /// <returns></returns>
        public static string GetLicenseFilePath(bool isBackup = false)
        {
            string licenseFileName = DEFAULT_LICENSE_FILE_NAME;
            // The main file and its backup share one folder, and only the leading tilde tells them
            // apart.
            if(isBackup)
            {
                licenseFileName = DEFAULT_BACKUP_LICENSE_FILE_NAME;
            }

            string licenseFilePath = GetProgramDataFilePath(licenseFileName);

            return  licenseFilePath;
        }

        /// <summary>
        /// Get the file path for the Entitlement.xml file based on the path the 
        /// Programs located
        /// </summary>
        /// <param name="isBackup"></param>
        /// <returns></returns>
        public static string GetEntitlementFilePath(bool isBackup = false)
        {
            string entitlementFileName = DEFAULT_ENTITLEMENT_FILE_NAME;
            if (isBackup)
            {
                entitlementFileName = DEFAULT_BACKUP_ENTITLEMENT_FILE_NAME;
            }

            string licenseFilePath = GetProgramDataFilePath(entitlementFileName);

            return licenseFilePath;
        }

        /// <summary>
        ///  Extract string from first start and last end start string to last part
        /// </summary>
        /// <param name="text">The result</param>
        /// <param name="start">The starting character to be found</param>
        /// <param name="end">The ending character to be found</param>
        /// <returns></returns>
        public static string ExtractString(string text, char start, char end)
        {
            int pos = text.IndexOf(start);
            // Runs from the first start to the last end, both included: for "ab{c}d}e" with '{'
            // and '}', pos is 2, LastIndexOf gives 6, length is 5, and the result is "{c}d}". If
            // start is missing, pos is -1 and Substring throws.
            int length = text.LastIndexOf(end) - pos + 1;
            return text.Substring(pos, length);
        }
    }
}
