/*
 * Each call builds one line from the local time, level, tag, message and any exception. It writes
 * that line to Trace first, then appends it to a single file in the temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Intuit.Dalvevik.Ttd.Platform.Services.Util
{
    /// <summary>
    /// Writes tagged log lines to the application's log file in the temporary folder and to Trace.
    /// </summary>
    public static class Log
    {
        private static readonly object fileLock = new object();
        private static readonly string LogFilePath = Path.Combine(Path.GetTempPath(), "Intuit.Dalvevik.Ttd.Views.log");

        public static void Info(string tag, string message, Exception ex = null)
        {
            Write("INFO", tag, message, ex);
        }

        public static void Error(string tag, string message, Exception ex = null)
        {
            Write("ERROR", tag, message, ex);
        }

        public static void Fatal(string tag, string message, Exception ex = null)
        {
            Write("FATAL", tag, message, ex);
        }

        private static void Write(string level, string tag, string message, Exception ex)
        {
            // The exception is added through its ToString, so its stack trace can spread one entry
            // over several lines.
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " [" + tag + "] " + message + (ex == null ? string.Empty : " " + ex);
            Trace.WriteLine(line);
            try
            {
                // The lock keeps appends from threads of this process from interleaving. An
                // IOException on the file loses only the file copy, since Trace already has the
                // line.
                lock (fileLock)
                {
                    File.AppendAllText(LogFilePath, line + Environment.NewLine);
                }
            }
            catch (IOException e)
            {
                Trace.WriteLine("Log file not writable: " + e.Message);
            }
        }
    }
}
