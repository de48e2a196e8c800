/*
 * Reads the operating system's caption, service pack and version once, through a WMI query in the
 * static constructor, and exposes them through one shared instance. Values default to "Unknown"
 * and version 0.0, and a failed query is logged rather than thrown.
 */
using System;
using System.Management;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;

namespace Intuit.Dalvevik.Ttd.Views.Util
{
    internal class OperatingSystemInfo
    {
        private static readonly string TAG;


        static OperatingSystemInfo()
        {
            // TAG is assigned first so that the catch below can log with it.
            TAG = typeof(OperatingSystemInfo).ToString();

            _osInfo = new OperatingSystemInfo();

            try
            {
                _osInfo.Version = new Version();
                _osInfo.OSName = "Unknown";
                using (var searcher = new ManagementObjectSearcher("Select * from Win32_OperatingSystem"))
                {
                    foreach (ManagementObject os in searcher.Get())
                    {
                        // CSDVersion is appended with no separator, and if several objects come
                        // back, the values from the last one win.
                        string name = os["Caption"].ToString();
                        if (os["CSDVersion"] != null)
                            name += os["CSDVersion"].ToString();

                        _osInfo.OSName = name;

                        // Parsed with the Version constructor; a malformed string throws into the
                        // catch, which leaves the earlier version in place.
                        if (os["Version"] != null)
                            _osInfo.Version = new Version(os["Version"].ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(TAG, string.Format("OperatingSystemInfo Failed with Exception: {0}",ex), null);
            }
            
        }

        #region Properties
        public Version Version { get; private set; }

        public string OSName { get; private set; }


        private static readonly OperatingSystemInfo _osInfo;

        #endregion

        public static OperatingSystemInfo Instance { get { return _osInfo; } }
    }
}
