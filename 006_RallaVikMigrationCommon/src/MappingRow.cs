/*
 * Holds one pair of string values, one for each column.
 */
namespace RallaVik.Migration.Common
{
    public class MappingRow
    {
        public string ColumnA { get; set; }
        public string ColumnB { get; set; }
    }
}
