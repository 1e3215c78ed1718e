/*
 * Strips every comma from a string so that it fits in one CSV column.
 */
namespace RallaVik.Solutions.Provisioning.Console.Helpers
{
    internal static class StringCsvExtensions
    {
        internal static string ReplaceCommas(this string source)
        {
            return source.Replace(",", string.Empty);
        }
    }
}
