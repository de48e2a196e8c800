/*
 * Static OS version checks over the shared OperatingSystemInfo instance, each reading the
 * WMI-derived version or name captured once. Each Windows release is matched by its exact major
 * and minor numbers, except Windows 10, which checks only the major number.
 */
namespace Intuit.Dalvevik.Ttd.Views.Util
{
    public static class OSInfo
    {
        private static OperatingSystemInfo myOSInfo = OperatingSystemInfo.Instance;

        public static bool IsXP
        {
            get
            {
                // Major 5 or lower, which also covers the 0.0 version left when the WMI query
                // fails, so IsXP then reads true.
                return (myOSInfo.Version.Major <= 5);
            }
        }
        public static string VersionString
        {
            get
            {
                // Gives "0.0" when the query failed.
                return myOSInfo.Version.ToString();
            }
        }
        public static bool IsVista
        {
            get 
            {
                return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 0;
            }
        }
        public static bool IsWin7
        {
            get 
            {
                return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 1;
            }
        }

        public static bool IsWin8
        {
            get
            {
                return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 2;
            }
        }

        public static bool IsWin8dot1
        {
            get
            {
                return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 3;
            }
        }

        public static bool IsWin10
        {
            get
            {
                return myOSInfo.Version.Major ==10;
            }
        }

        public static string WindowsVersion
        {
            get
            {
                // Holds "Unknown" when no WMI result was read.
                return myOSInfo.OSName;
            }
        }
    }
}
