using System;
using System.IO;

namespace RallaVik.Migration.Common.Utilities
{
    public static class MigrationUtility
    {
        /// <summary>
        /// The migrator's folder under the user's application data.
        /// </summary>
        public static string AppDataDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RallaVik", "Migrator");

        /// <summary>
        /// Creates the named folder under the application-data folder if needed and returns its path.
        /// </summary>
        public static string EnsureDirectory(string name)
        {
            return Directory.CreateDirectory(Path.Combine(AppDataDirectory, name)).FullName;
        }
    }
}
