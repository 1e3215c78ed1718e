/*
 * Folds typographic single and double quotes into straight ones, then doubles every straight
 * quote; a null value throws on the first Replace.
 */
namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    public static class FieldUtility
    {
        public static string EscapeQuotes(string value)
        {
            return value.Replace('‘', '\'')
                        .Replace('’', '\'')
                        .Replace('‚', '\'')
                        .Replace('‛', '\'')
                        .Replace('“', '"')
                        .Replace('”', '"')
                        .Replace('„', '"')
                        .Replace('‟', '"')
                        .Replace("'", "''")
                        .Replace("\"", "\"\"");
        }
    }
}
