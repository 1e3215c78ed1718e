using System;
using System.Collections.Generic;
using System.Reflection;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;

namespace ZalbeVik_UDF.Model
{
    /// <summary>
    /// Workbook look-ups shared by the worksheet functions. Everything goes through the Excel
    /// application that ExcelDna hands out, and the active workbook.
    /// </summary>
    public static class UdfHelper
    {
        #region Sheets, ranges and shapes
        public static bool IsSheetExists(string sheetName)
        {
            Worksheet sheet = GetSheet(sheetName);
            return sheet != null;
        }

        /// <summary>
        /// A range exists when a name of the workbook (or of the sheet) called rangeName refers to
        /// cells of the given sheet.
        /// </summary>
        public static bool IsRangeExists(string sheetName, string rangeName)
        {
            Worksheet sheet = GetSheet(sheetName);
            if (sheet == null || string.IsNullOrEmpty(rangeName))
            {
                return false;
            }
            Workbook wb = ((Application)ExcelDnaUtil.Application).ActiveWorkbook;
            foreach (Name name in wb.Names)
            {
                // Names scoped to a sheet are listed as "Sheet1!MyRange".
                string shortName = name.Name.Substring(name.Name.IndexOf('!') + 1);
                if (!string.Equals(shortName, rangeName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                try
                {
                    if (string.Equals(name.RefersToRange.Worksheet.Name, sheet.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // A name that refers to a constant or a formula has no range.
                }
            }
            return false;
        }

        public static bool IsShapeExists(string sheetName, string shapeName)
        {
            Worksheet sheet = GetSheet(sheetName);
            if (sheet == null)
            {
                return false;
            }
            for (int i = 1; i <= sheet.Shapes.Count; i++)
            {
                if (string.Equals(sheet.Shapes.Item(i).Name, shapeName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The bottom right cell of the sheet's content: the last row that holds anything and the
        /// last column that holds anything. Null when the sheet is missing or empty.
        /// </summary>
        public static Range GetLastCell(string sheetName)
        {
            Worksheet sheet = GetSheet(sheetName);
            if (sheet == null)
            {
                return null;
            }
            Range lastRow = sheet.Cells.Find("*", sheet.Range["A1"], Missing.Value, Missing.Value, XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious);
            Range lastColumn = sheet.Cells.Find("*", sheet.Range["A1"], Missing.Value, Missing.Value, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious);
            if (lastRow == null || lastColumn == null)
            {
                return null;
            }
            return sheet.Cells[lastRow.Row, lastColumn.Column];
        }

        private static Worksheet GetSheet(string sheetName)
        {
            Application xlApp = ExcelDnaUtil.Application as Application;
            if (xlApp == null || xlApp.ActiveWorkbook == null || string.IsNullOrEmpty(sheetName))
            {
                return null;
            }
            foreach (Worksheet sheet in xlApp.ActiveWorkbook.Worksheets)
            {
                // Excel compares sheet names without regard to case.
                if (string.Equals(sheet.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    return sheet;
                }
            }
            return null;
        }
        #endregion

        #region References
        /// <summary>
        /// Turns the ExcelReference that ExcelDna passes for a reference argument into the COM
        /// Range it points at. Anything else (a literal, a missing argument) gives null.
        /// </summary>
        public static Range ReferenceToRange(object reference)
        {
            ExcelReference excelReference = reference as ExcelReference;
            Application xlApp = ExcelDnaUtil.Application as Application;
            if (excelReference == null || xlApp == null)
            {
                return null;
            }
            // xlSheetNm gives "[Book]Sheet".
            string sheetText = (string)XlCall.Excel(XlCall.xlSheetNm, excelReference);
            int bookEnd = sheetText.IndexOf(']');
            Workbook wb = xlApp.Workbooks[sheetText.Substring(1, bookEnd - 1)];
            Worksheet sheet = wb.Worksheets[sheetText.Substring(bookEnd + 1)];
            // ExcelReference rows and columns count from 0, COM cells from 1.
            return sheet.Range[sheet.Cells[excelReference.RowFirst + 1, excelReference.ColumnFirst + 1],
                               sheet.Cells[excelReference.RowLast + 1, excelReference.ColumnLast + 1]];
        }
        #endregion

        #region Words
        private static readonly char[] WORD_SEPARATORS = { ' ', '\t', '\r', '\n', '\u00A0' };

        public static List<string> GetWords(string text)
        {
            List<string> words = new List<string>();
            if (!string.IsNullOrEmpty(text))
            {
                words.AddRange(text.Split(WORD_SEPARATORS, StringSplitOptions.RemoveEmptyEntries));
            }
            return words;
        }

        /// <summary>
        /// The words of every cell of the range, read from the cells' displayed text, in the
        /// range's order.
        /// </summary>
        public static List<string> GetWords(Range range)
        {
            List<string> words = new List<string>();
            if (range == null)
            {
                return words;
            }
            foreach (Range cell in range.Cells)
            {
                words.AddRange(GetWords((string)cell.Text));
            }
            return words;
        }
        #endregion
    }
}
