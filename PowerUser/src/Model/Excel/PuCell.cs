using System;
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Helpers;

namespace PowerUser.Model.Excel
{
    /// <summary>
    /// One cell of a sheet, with its value read as a number when it is one.
    /// </summary>
    public class PuCell
    {
        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public double Value { get; }
        public bool HasDoubleValue { get; }

        /// <summary>
        /// Whether the cell holds anything, as its sheet reader tells.
        /// </summary>
        public bool HasValue { get; protected set; }

        protected PuCell(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public PuCell(Application application, string sheetName, int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            HasDoubleValue = GetValue(application, sheetName, columnIndex, rowIndex, out var value);
            Value = value;
        }

        static Range GetCell(Application application, string sheetName, int columnIndex, int rowIndex)
        {
            var sheet = (Worksheet)application.ActiveWorkbook.Sheets[sheetName];
            return (Range)sheet.Cells[rowIndex, columnIndex];
        }

        public static string GetCellText(Application application, string sheetName, int columnIndex, int rowIndex)
        {
            return Convert.ToString(GetCell(application, sheetName, columnIndex, rowIndex).Value);
        }

        /// <summary>
        /// False, with 0, when the cell is empty or does not hold a number.
        /// </summary>
        public static bool GetValue(Application application, string sheetName, int columnIndex, int rowIndex, out double value)
        {
            value = 0;
            var cellValue = GetCell(application, sheetName, columnIndex, rowIndex).Value;
            if (cellValue == null || !Helper.IsDouble(Convert.ToString(cellValue)))
                return false;
            value = Convert.ToDouble(cellValue);
            return true;
        }
    }
}
