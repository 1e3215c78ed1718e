// Stand-in for ExcelDna.Integration: what worksheet functions use of Excel-DNA: the application object
// (ExcelDnaUtil.Application, set by the host that loads the functions), XlCall.Excel for sheet names and reference
// text, ExcelReference, and the registration attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace ExcelDna.Integration
{
    public static partial class ExcelDnaUtil
    {
        /// <summary>The Excel application that the functions run in; the host that loads them sets it.</summary>
        public static object Application { get; set; }
    }

    /// <summary>A reference to a block of cells (0-based rows and columns) on a sheet, as Excel-DNA passes reference arguments.</summary>
    public partial class ExcelReference
    {
        static readonly List<object> SheetIds = new List<object>();

        public ExcelReference(int rowFirst, int rowLast, int columnFirst, int columnLast, IntPtr sheetId)
        {
            RowFirst = rowFirst; RowLast = rowLast; ColumnFirst = columnFirst; ColumnLast = columnLast; SheetId = sheetId;
        }

        public ExcelReference(int row, int column, IntPtr sheetId) : this(row, row, column, column, sheetId) { }

        /// <summary>A reference to the cells of a range of the stand-in Excel.</summary>
        public ExcelReference(Range range) : this(range.Row - 1, range.Row + range.Rows.Count - 2, range.Column - 1, range.Column + range.Columns.Count - 2, IdOf(range.Worksheet)) { }

        static IntPtr IdOf(Worksheet sheet)
        {
            lock (SheetIds)
            {
                if (!SheetIds.Contains(sheet)) SheetIds.Add(sheet);
                return new IntPtr(SheetIds.IndexOf(sheet) + 1);
            }
        }

        internal Worksheet Sheet
        {
            get { lock (SheetIds) return (Worksheet)SheetIds[SheetId.ToInt32() - 1]; }
        }

        public int RowFirst { get; }
        public int RowLast { get; }
        public int ColumnFirst { get; }
        public int ColumnLast { get; }
        public IntPtr SheetId { get; }

        /// <summary>The referenced cells' values: one value, or object[,] (0-based) for several cells.</summary>
        public object GetValue()
        {
            var range = Sheet.Range[Sheet.Cells[RowFirst + 1, ColumnFirst + 1], Sheet.Cells[RowLast + 1, ColumnLast + 1]];
            object value = range.Value;
            if (value is Array array)
            {
                var result = new object[array.GetLength(0), array.GetLength(1)];
                for (int r = 0; r < array.GetLength(0); r++)
                    for (int c = 0; c < array.GetLength(1); c++)
                        result[r, c] = array.GetValue(r + 1, c + 1);
                return result;
            }
            return value;
        }
    }

    public static partial class XlCall
    {
        public const int xlSpecial = 0x4000;
        public const int xlSheetId = 4 | xlSpecial;
        public const int xlSheetNm = 5 | xlSpecial;
        public const int xlfReftext = 146;

        /// <summary>The C API calls the functions make: xlSheetNm gives "[Book]Sheet" of a reference; xlfReftext its text with the sheet (R1C1, or A1 when the second argument is true).</summary>
        public static object Excel(int xlFunction, params object[] parameters)
        {
            var reference = parameters.FirstOrDefault() as ExcelReference;
            switch (xlFunction)
            {
                case xlSheetNm:
                    if (reference == null) throw new XlCallException(XlReturn.XlReturnFailed);
                    return "[" + ((Workbook)reference.Sheet.Parent).Name + "]" + reference.Sheet.Name;
                case xlfReftext:
                    if (reference == null) throw new XlCallException(XlReturn.XlReturnFailed);
                    var range = reference.Sheet.Range[reference.Sheet.Cells[reference.RowFirst + 1, reference.ColumnFirst + 1], reference.Sheet.Cells[reference.RowLast + 1, reference.ColumnLast + 1]];
                    return "[" + ((Workbook)reference.Sheet.Parent).Name + "]" + reference.Sheet.Name + "!" + range.get_Address(true, true, parameters.Length > 1 && parameters[1] is bool a1 && a1 ? XlReferenceStyle.xlA1 : XlReferenceStyle.xlR1C1);
                default:
                    throw new XlCallException(XlReturn.XlReturnInvXlfn);
            }
        }
    }

    public enum XlReturn { XlReturnSuccess = 0, XlReturnAbort = 1, XlReturnInvXlfn = 2, XlReturnInvCount = 4, XlReturnInvXloper = 8, XlReturnStackOvfl = 16, XlReturnFailed = 32, XlReturnUncalced = 64 }

    public partial class XlCallException : Exception
    {
        public XlCallException(XlReturn xlReturn) : base("XlCall failed: " + xlReturn) { xlReturn_ = xlReturn; }
        readonly XlReturn xlReturn_;
        public XlReturn xlReturn => xlReturn_;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public partial class ExcelFunctionAttribute : Attribute
    {
        public ExcelFunctionAttribute() { }
        public ExcelFunctionAttribute(string description) { Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string HelpTopic { get; set; }
        public bool IsVolatile { get; set; }
        public bool IsHidden { get; set; }
        public bool IsExceptionSafe { get; set; }
        public bool IsMacroType { get; set; }
        public bool IsThreadSafe { get; set; }
        public bool IsClusterSafe { get; set; }
        public bool ExplicitRegistration { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public partial class ExcelArgumentAttribute : Attribute
    {
        public ExcelArgumentAttribute() { }
        public ExcelArgumentAttribute(string description) { Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool AllowReference { get; set; }
    }

    /// <summary>What an add-in implements to hear that Excel-DNA has loaded or is unloading it.</summary>
    public interface IExcelAddIn
    {
        void AutoOpen();
        void AutoClose();
    }
}
