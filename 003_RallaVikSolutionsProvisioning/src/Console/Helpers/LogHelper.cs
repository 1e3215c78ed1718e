/*
 * Sends log messages to the full and temporary log files, and also prints batch messages to the
 * console.
 */
using System;

using RallaVik.Solutions.Provisioning.Console.Utilities;

namespace RallaVik.Solutions.Provisioning.Console.Helpers
{
    public static class LogHelper
    {
        public static void LogMessage(string message)
        {
            // Only the full log gets the timestamp; the temporary log is always written without
            // one.
            LogEntry(message, true);
        }
        public static void LogBatchFileMessage(string message, bool includeTimestamp = false)
        {
            LogEntry(message, includeTimestamp);
            // The console line is printed even when the file logging fails.
            System.Console.WriteLine(message);
        }

        private static void LogEntry(string message, bool includeTimestamp)
        {
            try
            {
                LogFile.FullLog(message, includeTimestamp);
                LogFile.TempLog(message);
            }
            catch (Exception)
            {
                // Swallow as cannot do anything if there is an error
            }
        }
    }
}
