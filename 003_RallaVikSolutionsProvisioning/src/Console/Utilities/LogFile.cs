/*
 * Appends messages to a full log and a temporary log file, creating their folders as needed, and
 * deletes the temporary log on request. Failures are ignored, so these methods never throw to the
 * caller.
 */
using System;
using System.IO;

using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;

namespace RallaVik.Solutions.Provisioning.Console.Utilities
{
    public static class LogFile
    {
        public static void TempLog(string message)
        {
            WriteToLog(FilePaths.StandaloneTempLogFilePath, message, false);
        }

        public static void FullLog(string message, bool includeTimestamp)
        {
            // The full log path comes from a method call, so it is evaluated again on every write.
            WriteToLog(FilePaths.StandaloneFullLogFilePath(), message, includeTimestamp);
        }

        private static void WriteToLog(string filePath, string message, bool includeTimestamp = true)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                using (var writer = File.AppendText(filePath))
                {
                    if (includeTimestamp)
                    {
                        // The prefix is the current culture's short date and short time, followed
                        // by ": ".
                        writer.Write(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + ": ");
                    }

                    // A null message writes an empty line instead of failing.
                    writer.WriteLine(message ?? string.Empty);
                }
            }
            catch (Exception)
            {
                // Unable to provision or log to file, but just ignore
            }
        }

        public static void DeleteTempLog()
        {
            // Deletion is skipped when the file is absent, and a failed delete is ignored.
            if (File.Exists(FilePaths.StandaloneTempLogFilePath))
            {
                try
                {
                    File.Delete(FilePaths.StandaloneTempLogFilePath);
                }
                catch (Exception)
                {
                    // Not all that important to retain the temporary log file. Ignore if unable to delete.
                }
            }
        }
    }
}
