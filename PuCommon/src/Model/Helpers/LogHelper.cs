using System;
using System.IO;
using PuCommon.Model.Enums;

namespace PuCommon.Model.Helpers
{
    /// <summary>
    /// Writes one line per message to a log file under the user's application-data folder. Messages
    /// below the level given to Initialize are dropped; until Initialize is called the level is ERROR.
    /// </summary>
    public static partial class LogHelper
    {
        private static readonly object Lock = new object();
        private static LogType _level = LogType.ERROR;

        public static string LogFilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PowerUser", "Logs", "PowerUser.log");

        public static void Initialize(LogType logType)
        {
            _level = logType;
        }

        public static void Debug(string message) => Write(LogType.DEBUG, message);

        public static void Information(string message) => Write(LogType.INFORMATION, message);

        public static void Warning(string message) => Write(LogType.WARNING, message);

        public static void Error(string message) => Write(LogType.ERROR, message);

        public static void Error(this Exception exception) => Write(LogType.ERROR, exception?.ToString());

        private static void Write(LogType logType, string message)
        {
            if (logType < _level) return;
            try
            {
                lock (Lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                    File.AppendAllText(LogFilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{logType}] {message}{Environment.NewLine}");
                }
            }
            catch (IOException)
            {
                // A log file that cannot be written must never stop the add-in.
            }
        }
    }
}
