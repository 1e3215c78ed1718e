using System.Linq;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Model
{
    /// <summary>
    /// Finds a chart's source range again from the workbook name it was given when the chart was made.
    /// </summary>
    class ExcelChart
    {
        public static ExcelChart Instance { get; } = new ExcelChart();

        /// <summary>
        /// Null, with an empty sheet name, when the workbook no longer has the name.
        /// </summary>
        public PuRange GetRange(string rangeName, out string sheetName)
        {
            sheetName = string.Empty;
            var name = ConstantsExcel.Instance.Application.ActiveWorkbook.Names.Cast<Name>().FirstOrDefault(n => n.Name == rangeName);
            if (name == null)
                return null;
            var range = name.RefersToRange;
            sheetName = range.Worksheet.Name;
            return new PuRange(range);
        }
    }
}
