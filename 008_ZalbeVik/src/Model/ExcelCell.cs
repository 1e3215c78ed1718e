using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Excel;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Model
{
    /// <summary>
    /// A cell of the active sheet, read when it is made.
    /// </summary>
    internal class ExcelCell : PuCell
    {
        public ExcelCell(int rowIndex, int columnIndex) : base(rowIndex, columnIndex)
        {
            HasValue = ((Range)ConstantsExcel.Instance.ActiveSheet.Cells[rowIndex, columnIndex]).Value2 != null;
        }
    }
}
