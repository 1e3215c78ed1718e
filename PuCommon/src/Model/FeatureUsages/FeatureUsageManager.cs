/*
 * Keeps a count per feature key in a JSON file. Each Update reads the whole file, adds to the
 * key's count and writes it all back, under one lock shared with GetUsages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PuCommon.Model.Helpers;

namespace PuCommon.Model.FeatureUsages
{
    /// <summary>
    /// Counts how often each feature is used, per key, in a settings file of the user. Nothing is sent
    /// anywhere.
    /// </summary>
    public static partial class FeatureUsageManager
    {
        /// <summary>
        /// The same lock is taken again inside Update through GetUsages, which works because a C#
        /// lock is re-entrant on the same thread.
        /// </summary>
        private static readonly object Lock = new object();

        public static string SettingsFilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PowerUser", "FeatureUsages.json");

        public static void Update(string key)
        {
            Update(key, 1);
        }

        public static void Update(string key, int count)
        {
            try
            {
                lock (Lock)
                {
                    var usages = GetUsages();
                    // A key not seen before leaves current at 0, so the first Update stores 1 and
                    // the next stores 2.
                    usages.TryGetValue(key, out var current);
                    usages[key] = current + count;
                    Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));
                    File.WriteAllText(SettingsFilePath, usages.Serialize());
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, and that use is not counted.
                LogHelper.Error(ex);
            }
        }

        public static Dictionary<string, int> GetUsages()
        {
            lock (Lock)
            {
                // No file, or a file that gives null, counts as no usage yet.
                return File.Exists(SettingsFilePath)
                    ? File.ReadAllText(SettingsFilePath).Deserialize<Dictionary<string, int>>() ?? new Dictionary<string, int>()
                    : new Dictionary<string, int>();
            }
        }
    }
}
