using System;
using System.Globalization;

namespace RallaVik.Migration.Common.Utilities
{
    public static class DateTimeUtility
    {
        /// <summary>
        /// Reads an ISO 8601 date as UTC; a value without a zone is taken as UTC.
        /// </summary>
        public static bool TryParseISO8601String(string value, out DateTime result)
        {
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result);
        }

        public static DateTime TrimMilliseconds(DateTime value)
        {
            return new DateTime(value.Ticks - value.Ticks % TimeSpan.TicksPerSecond, value.Kind);
        }
    }
}
