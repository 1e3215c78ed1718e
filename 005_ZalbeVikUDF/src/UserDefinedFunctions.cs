/*
 * Supplies Excel worksheet functions through Excel-DNA, each one a static method on a single
 * class. Most of them read the open workbook through the Excel COM object model; SheetName uses
 * the C API instead. Reference arguments become COM Range objects through
 * UdfHelper.ReferenceToRange, and checks for sheets, ranges, shapes, last cells and words also go
 * through UdfHelper. No state is kept between calls, and every function is registered volatile, so
 * each recalculation runs it again against the current workbook. Failures mostly return the text
 * in DEFAULT_ERROR_STRING, and many bodies catch every exception so that they can return that
 * text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using ZalbeVik_UDF.Model;
using PuCommon.Properties;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using System.Runtime.InteropServices;
using System.Linq;

namespace ZalbeVik_UDF
{
    #region Publishing to COM with a Class Interface type
    /// <summary>
    /// Makes the class visible to COM with an automatically generated dual class interface. The
    /// Guid and ProgId are the identities under which COM registration publishes it.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("A94B5DB3-7D3C-4554-A332-68738F02F4EF")]
    [ProgId("ZalbeVik_UDF.UserDefinedFunctions")]
    public class UserDefinedFunctions
    #endregion
    {
        #region Fields
        /// <summary>
        /// The text returned on failure paths across this class; being internal, it is also usable
        /// elsewhere in the assembly. Because it is a string, the receiving cell holds text that
        /// reads like the error, not an Excel error value.
        /// </summary>
        internal const string DEFAULT_ERROR_STRING = "#N/A";
        /// <summary>
        /// Passed as the second argument of most LocalizedExcelFunction attributes here.
        /// CountVisible, the four lookup functions, Concatenate_Range, Weighted_Average and RMS do
        /// not pass it.
        /// </summary>
        const string LINE_SEPARATOR = "\r\n";
        #endregion

        #region UDFs
        #region Information
        /// <summary>
        /// Returns one of three texts: the error text when the sheet is missing, "False" when the
        /// sheet exists but lacks the range, and "True" otherwise, from bool.ToString.
        /// </summary>
        [LocalizedExcelFunction("UDF_RANGE_EXISTS_CHECKS_IF_THE_NAMED_RANGE_EXISTS_IN_THE_DEFINED_SHEETXEXAMPLE_COLON_RANGEEXISTS_MYRANGE_RETURNS_THE_VALUE_TRUE_IF_THE_DEFINED_SHEET_HAS_A_RANGE_NAMED_MYRANGE_AND_RETURNS_FALSE_IF_NOT", LINE_SEPARATOR, Name = "RangeExists", IsVolatile = true)]
        public static string RangeExists([LocalizedExcelArgument("UDF_RANGE_EXISTS_ENTER_THE_NAME_OF_THE_SHEET_THAT_SHOULD_CONTAIN_THE_DESIRED_RANGE_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "sheet_name")] string sheet_name,
                                     [LocalizedExcelArgument("UDF_RANGE_EXISTS_ENTER_THE_NAME_OF_THE_RANGE_YOU_ARE_LOOKING_FOR_RANGE_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING_MATCHING_A_NAMED_RANGE_RANGE_NAMES_CAN_BE_FOUND_UNDER_FORMULAS_NAME_MANAGER", Name = "range_name")] string range_name)
        {
            // The sheet is checked first, so a missing sheet is reported as the error text and
            // never as "False".
            if (!UdfHelper.IsSheetExists(sheet_name))
            {
                return DEFAULT_ERROR_STRING;
            }
            else if (!UdfHelper.IsRangeExists(sheet_name, range_name))
            {
                return false.ToString();
            }
            return true.ToString();
        }

        /// <summary>
        /// Same three-way result as RangeExists, with UdfHelper.IsShapeExists as the second test:
        /// error text for a missing sheet, then "False" or "True".
        /// </summary>
        [LocalizedExcelFunction("UDF_SHAPE_EXISTS_CHECKS_IF_THE_NAMED_SHAPE_EXISTS_IN_THE_DEFINED_SHEETXEXAMPLE_COLON_SHAPEEXISTS_RECTANGLE1_RETURNS_THE_VALUE_TRUE_IF_THE_DEFINED_SHEET_HAS_A_SHAPE_NAMED_RECTANGLE1_AND_RETURNS_FALSE_IF_NOT", LINE_SEPARATOR, Name = "ShapeExists", IsVolatile = true)]
        public static string ShapeExists([LocalizedExcelArgument("UDF_SHAPE_EXISTS_ENTER_THE_NAME_OF_THE_SHEET_THAT_SHOULD_CONTAIN_THE_DESIRED_SHAPE_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "sheet_name")] string sheet_name,
                                     [LocalizedExcelArgument("UDF_SHAPE_EXISTS_ENTER_THE_NAME_OF_THE_SHAPE_YOU_ARE_LOOKING_FOR_SHAPE_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING_MATCHING_A_NAMED_RANGE_SHAPE_NAMES_CAN_BE_FOUND_UNDER_FORMAT_SELECTION_PANE", Name = "shape_name")] string shape_name)
        {
            if (!UdfHelper.IsSheetExists(sheet_name))
            {
                return DEFAULT_ERROR_STRING;
            }
            else if (!UdfHelper.IsShapeExists(sheet_name, shape_name))
            {
                return false.ToString();
            }
            return true.ToString();
        }

        /// <summary>
        /// Unlike RangeExists and ShapeExists, this has no error branch: whatever
        /// UdfHelper.IsSheetExists answers becomes the text "True" or "False".
        /// </summary>
        [LocalizedExcelFunction("UDF_SHEET_EXISTS_CHECKS_IF_THE_NAMED_SHAPE_SHEET_EXISTS_IN_THE_ACTIVE_WORKBOOKXEXAMPLE_COLON_SHEETEXISTS_SHEET1_RETURNS_THE_VALUE_TRUE_IF_THE_ACTIVE_WORKBOOK_HAS_A_SHEET_NAMED_SHEET1_AND_RETURNS_FALSE_IF_NOT", LINE_SEPARATOR, Name = "SheetExists", IsVolatile = true)]
        public static string SheetExists([LocalizedExcelArgument("UDF_SHEET_EXISTS_ENTER_THE_NAME_OF_THE_SHEET_THAT_YOU_ARE_LOOKING_FOR_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "sheet_name")] string sheet_name)
        {
            return UdfHelper.IsSheetExists(sheet_name).ToString();
        }

        [LocalizedExcelFunction("UDF_LAST_CELL_RETURNS_THE_VALUE_OF_THE_LAST_CELL_BOTTOM_RIGHT_IN_THE_DEFINED_SHEETXEXAMPLE_COLON_LASTCELL_SHEET1_RETURNS_THE_VALUE_CONTAINED_IN_CELL_C_9", LINE_SEPARATOR, Name = "LastCell", IsVolatile = true)]
        public static string LastCell([LocalizedExcelArgument("UDF_LAST_CELL_ENTER_THE_NAME_OF_THE_SHEET_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_LAST_CELL_VALUE_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "sheet_name")] string sheet_name)
        {
            // Finding the last cell is left to UdfHelper.GetLastCell, and a null result maps to
            // the error text.
            Range lastCell = UdfHelper.GetLastCell(sheet_name);
            if (lastCell == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            // The cell value is turned into text with the current culture, also when the cell
            // holds a formula.
            return Convert.ToString(lastCell.Value, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Uses the same GetLastCell lookup as LastCell but returns where the cell is instead of
        /// what it holds.
        /// </summary>
        [LocalizedExcelFunction("UDF_LAST_CELL_ADDRESS_RETURNS_THE_ADDRESS_OF_THE_LAST_CELL_BOTTOM_RIGHT_IN_THE_DEFINED_SHEETXEXAMPLE_COLON_LASTCELLADDRESS_SHEET1_RETURNS_THE_VALUE_C_9", LINE_SEPARATOR, Name = "LastCellAddress", IsVolatile = true)]
        public static string LastCellAddress([LocalizedExcelArgument("UDF_LAST_CELL_ADDRESS_ENTER_THE_NAME_OF_THE_SHEET_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_LAST_CELL_ADDRESS_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "sheet_name")] string sheet_name)
        {
            Range lastCell = UdfHelper.GetLastCell(sheet_name);
            if (lastCell == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            // With the row and column flags left Missing, Excel's defaults make the address
            // absolute, so a last cell at C9 comes back as "$C$9".
            return lastCell.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value];
        }

        /// <summary>
        /// Does not use GetLastCell. It checks for the Excel application and the sheet name, then
        /// searches that sheet of the active workbook directly.
        /// </summary>
        [LocalizedExcelFunction("UDF_LAST_COLUMN_NUMBER_RETURNS_THE_NUMBER_OF_THE_LAST_COLUMN_BOTTOM_RIGHT_IN_THE_DEFINED_SHEETXEXAMPLE_COLON_LASTCOLUMNNUMBER_SHEET1_RETURNS_THE_VALUE_3", LINE_SEPARATOR, Name = "LastColumnNumber", IsVolatile = true)]
        public static string LastColumnNumber([LocalizedExcelArgument("UDF_LAST_COLUMN_NUMBER_ENTER_THE_NAME_OF_THE_SHEET_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_LAST_COLUMN_NUMBER_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "sheet_name")] string sheet_name)
        {
            Application xlApp = ExcelDnaUtil.Application as Application;
            if (xlApp == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            Workbook wb = xlApp.ActiveWorkbook;
            if (!UdfHelper.IsSheetExists(sheet_name))
            {
                return DEFAULT_ERROR_STRING;
            }
            // Find with "*" starting after A1 and going backwards by columns wraps round to the
            // end of the sheet. Its first hit is therefore in the rightmost column holding any
            // non-blank cell, and that cell's Column number is returned as text. Example: data
            // whose rightmost value sits in C9 gives "3".
            return wb.Sheets[sheet_name].Cells.Find("*", wb.Sheets[sheet_name].Range["A1"], Missing.Value, Missing.Value, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious).Column.ToString();
        }

        /// <summary>
        /// Same structure as LastColumnNumber; only the search order of the final Find differs.
        /// </summary>
        [LocalizedExcelFunction("UDF_LAST_ROW_NUMBER_RETURNS_THE_NUMBER_OF_THE_LAST_ROW_BOTTOM_RIGHT_IN_THE_DEFINED_SHEETXEXAMPLE_COLON_LASTROWNUMBER_SHEET1_RETURNS_THE_VALUE_9", LINE_SEPARATOR, Name = "LastRowNumber", IsVolatile = true)]
        public static string LastRowNumber([LocalizedExcelArgument("UDF_LAST_ROW_NUMBER_ENTER_THE_NAME_OF_THE_SHEET_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_LAST_ROW_NUMBER_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "sheet_name")] string sheet_name)
        {
            Application xlApp = ExcelDnaUtil.Application as Application;
            if (xlApp == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            Workbook wb = xlApp.ActiveWorkbook;
            if (!UdfHelper.IsSheetExists(sheet_name))
            {
                return DEFAULT_ERROR_STRING;
            }
            // Ordered by rows, the backwards search first lands in the lowest occupied row. Data
            // ending at C9 gives "9".
            return wb.Sheets[sheet_name].Cells.Find("*", wb.Sheets[sheet_name].Range["A1"], Missing.Value, Missing.Value, XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious).Row.ToString();
        }

        [LocalizedExcelFunction("UDF_SHEET_NAME_RETURNS_THE_NAME_OF_THE_SHEET_THAT_CONTAINS_THE_REFERENCE_CELLXEXAMPLE_COLON_SHEETNAME_SHEET1A1_RETURNS_THE_VALUE_SHEET1", LINE_SEPARATOR, Name = "SheetName", IsVolatile = true)]
        public static string SheetName([LocalizedExcelArgument("UDF_SHEET_NAME_PROVIDE_THE_REFERENCE_OF_ANY_CELL_IN_THE_SHEET_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_NAME", Name = "reference_cell", AllowReference = true)] object reference_cell)
        {
            // Asks the Excel C API, through XlCall, for the name of the sheet the argument refers
            // to. AllowReference lets the argument arrive as a reference rather than as the cell's
            // value, so it is passed on unchanged.
            object o = XlCall.Excel(XlCall.xlSheetNm, reference_cell);
            // The result is cast straight to string, so this relies on the C API returning text
            // here.
            return (string)o;
        }

        /// <summary>
        /// Returns a plain bool, so an unusable reference or a missing Excel application gives
        /// FALSE rather than the error text used by other functions.
        /// </summary>
        [LocalizedExcelFunction("UDF_HAS_FORMULAS_CHECKS_IF_THE_REFERENCE_CELL_HAS_FORMULASXEXAMPLE_COLON_HASFORMULAS_A1_RETURNS_TRUE_IF_THERE_IS_A_FORMULA_IN_A1_AND_FALSE_IF_IT_CONTAINS_VALUES_OR_BLANK", LINE_SEPARATOR, Name = "HasFormulas", IsVolatile = true, IsMacroType = true)]
        public static bool HasFormulas([LocalizedExcelArgument("UDF_HAS_FORMULAS_PROVIDE_THE_REFERENCE_OF_THE_CELL_FOR_WHICH_YOU_WANT_TO_CHECK_IF_IT_CONTAINS_FORMULAS", Name = "cell", AllowReference = true)] object cell)
        {
            Range fstRangeRef = UdfHelper.ReferenceToRange(cell);
            Application newEApplication = ExcelDnaUtil.Application as Application;
            if (newEApplication == null || fstRangeRef == null)
            {
                return false;
            }
            // For a single cell this is Range.HasFormula: a cell holding a constant or nothing
            // gives FALSE.
            return fstRangeRef.HasFormula;
        }

        /// <summary>
        /// Same guard pattern as HasFormulas; the Application is fetched only for its null check.
        /// </summary>
        [LocalizedExcelFunction("UDF_IS_MERGED_CHECKS_IF_THE_REFERENCE_CELL_IS_MERGED_WITH_OTHER_CELLSXEXAMPLE_COLON_ISMERGED_A1_RETURNS_TRUE_IF_A1_IS_MERGED_WITH_ANOTHER_CELL_AND_FALSE_IF_NOT", LINE_SEPARATOR, Name = "IsMerged", IsVolatile = true, IsMacroType = true)]
        public static bool IsMerged([LocalizedExcelArgument("UDF_IS_MERGED_PROVIDE_THE_REFERENCE_OF_THE_CELL_FOR_WHICH_YOU_WANT_TO_CHECK_IF_IT_IS_MERGED_WITH_OTHERS", Name = "cell", AllowReference = true)] object cell)
        {
            Range fstRangeRef = UdfHelper.ReferenceToRange(cell);
            Application newEApplication = ExcelDnaUtil.Application as Application;
            if (newEApplication == null || fstRangeRef == null)
            {
                return false;
            }
            // MergeCells reports whether the referenced range takes part in a merged area.
            return fstRangeRef.MergeCells;
        }


        /// <summary>
        /// Sums only the cells of range whose fill matches the reference cell. Both arguments must
        /// convert to ranges, otherwise the result is the error text.
        /// </summary>
        [LocalizedExcelFunction("UDF_SUM_COLOR_RETURNS_THE_SUM_OF_THE_CELLS_IN_THE_SELECTED_RANGE_THAT_HAVE_THE_SAME_FILL_COLOR_AS_THE_REFERENCE_CELLXEXAMPLE_COLON_SUMCOLOR_A1_COLOND10_A1_RETURNS_THE_SUM_OF_THE_CELLS_IN_A1_COLOND10_THAT_HAVE_THE_SAME_FILL_COLOR_AS_A1", LINE_SEPARATOR, Name = "SumColor", IsVolatile = true, IsMacroType = true)]
        public static object SumColor([LocalizedExcelArgument("UDF_SUM_COLOR_PROVIDE_THE_REFERENCE_OF_THE_RANGE_THAT_CONTAINS_THE_VALUES_YOU_WANT_TO_SUM", Name = "range", AllowReference = true)] object range, [LocalizedExcelArgument("UDF_SUM_COLOR_PROVIDE_THE_REFERENCE_OF_A_CELL_THAT_HAS_THE_FILL_COLOR_YOU_WANT_TO_USE_AS_A_CONDITION_TO_SUM_NUMBERS", Name = "reference_color_cell", AllowReference = true)] object reference_color_cell)
        {
            Range cells = UdfHelper.ReferenceToRange(range);
            Range referenceColorCell = UdfHelper.ReferenceToRange(reference_color_cell);
            if (cells == null || referenceColorCell == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            Application newEApplication = ExcelDnaUtil.Application as Application;
            if (newEApplication == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            // Read once from the reference cell and compared with each cell's ColorIndex in turn.
            // Matching is by palette index, not by the exact RGB Color, and the reference cell
            // need not lie inside the summed range.
            int colorName = referenceColorCell.Interior.ColorIndex;
            double result = 0;
            foreach (Range cell in cells)
            {
                if (cell.Interior.ColorIndex == colorName)
                {
                    // Each matching cell is summed on its own with WorksheetFunction.Sum, so text
                    // or blanks in a matching cell add nothing. Example: A1:A3 holding 2, 5 and 7,
                    // with A1 and A3 sharing the reference fill, gives 9.
                    result = newEApplication.WorksheetFunction.Sum(cell) + result;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same ColorIndex test as SumColor but ignores contents, so blank cells with the
        /// matching fill count too. Example: A1:D10 with twelve cells sharing A1's fill, A1
        /// included, returns 12.
        /// </summary>
        [LocalizedExcelFunction("UDF_COUNT_COLOR_RETURNS_THE_NUMBER_OF_CELLS_IN_THE_SELECTED_RANGE_THAT_HAVE_THE_SAME_FILL_COLOR_AS_THE_REFERENCE_CELLXEXAMPLE_COLON_COUNTCOLOR_A1_COLOND10_A1_RETURNS_THE_NUMBER_OF_CELLS_IN_A1_COLOND10_THAT_HAVE_THE_SAME_FILL_COLOR_AS_A1", LINE_SEPARATOR, Name = "CountColor", IsVolatile = true, IsMacroType = true)]
        public static object CountColor([LocalizedExcelArgument("UDF_COUNT_COLOR_PROVIDE_THE_REFERENCE_OF_THE_RANGE_THAT_CONTAINS_THE_VALUES_YOU_WANT_TO_COUNT", Name = "range", AllowReference = true)] object range, [LocalizedExcelArgument("UDF_COUNT_COLOR_PROVIDE_THE_REFERENCE_OF_A_CELL_THAT_HAS_THE_FILL_COLOR_YOU_WANT_TO_USE_AS_A_CONDITION_TO_COUNT_THE_DATA", Name = "reference_cell", AllowReference = true)] object reference_cell)
        {
            Range cells = UdfHelper.ReferenceToRange(range);
            Range referenceCell = UdfHelper.ReferenceToRange(reference_cell);
            if (cells == null || referenceCell == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            Application newEApplication = ExcelDnaUtil.Application as Application;
            if (newEApplication == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            int result = 0;
            int colorName = referenceCell.Interior.ColorIndex;
            foreach (Range cell in cells)
            {
                if (cell.Interior.ColorIndex == colorName)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Sums the same address on every worksheet of the active workbook. Only the address of
        /// reference_range is used, not the sheet it came from, and chart sheets are not in the
        /// Worksheets collection.
        /// </summary>
        [LocalizedExcelFunction("UDF_SUM_FROM_ALL_SHEETS_RETURNS_THE_SUM_OF_THE_VALUES_IN_THE_REFERENCE_CELL_FOR_ALL_SHEETS_IN_THE_ACTIVE_WORKBOOKXEXAMPLE_COLON_SUMFROMALLSHEETS_A1_TRUE_RETURNS_THE_SUM_OF_THE_VALUES_IN_A1_FOR_ALL_SHEETS_OF_THE_WORKBOOK", LINE_SEPARATOR, Name = "SumFromAllSheets", IsVolatile = true, IsMacroType = true)]
        public static object SumFromAllSheets([LocalizedExcelArgument("UDF_SUM_FROM_ALL_SHEETS_PROVIDE_THE_REFERENCE_OF_THE_RANGE_THAT_CONTAINS_THE_DATA_YOU_WANT_TO_SUM_IN_ALL_SHEETS_OF_THE_WORKBOOK", Name = "reference_range", AllowReference = true)] object reference_range, [LocalizedExcelArgument("UDF_SUM_FROM_ALL_SHEETS_TYPE_TRUE_IF_THE_SUM_SHOULD_INCLUDE_THE_CURRENT_SHEET_AND_FALSE_TO_EXCLUDE_IT_FROM_THE_SUM", Name = "include_active_sheet")] bool include_active_sheet)
        {
            Range cellsToSum = UdfHelper.ReferenceToRange(reference_range);
            Application newEApplication = ExcelDnaUtil.Application as Application;
            if (newEApplication == null || cellsToSum == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            double result = 0;
            foreach (Worksheet sheet in newEApplication.ActiveWorkbook.Worksheets)
            {
                // Exclusion is by the name of the sheet that holds the formula, found from the
                // caller.
                if (include_active_sheet || sheet.Name != ((Range)newEApplication.Caller).Worksheet.Name)

                {
                    // The address carries no sheet name, as in "$A$1", so sheet.Range resolves it
                    // on the sheet of the current loop step. Example: Sheet1!A1=2, Sheet2!A1=3 and
                    // Sheet3!A1=4, with the formula on Sheet3 and include_active_sheet FALSE,
                    // gives 5; TRUE gives 9.
                    result = newEApplication.WorksheetFunction.Sum(sheet.Range[cellsToSum.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value]]) + result;
                }
            }
            return result;
        }

        /// <summary>
        /// Counts distinct non-empty values by their text form, using the dictionary only as a set
        /// of keys. The stored 0 plays no part in the result.
        /// </summary>
        [LocalizedExcelFunction("UDF_COUNT_UNIQUE_RETURNS_THE_NUMBER_OF_UNIQUE_VALUES_IN_THE_REFERENCE_RANGEXEXAMPLE_COLON_COUNTUNIQUE_A1_COLONA10_RETURNS_8_IF_THERE_ARE_8_UNIQUE_VALUES_IN_THE_RANGE_A1_COLONA10", LINE_SEPARATOR, Name = "CountUnique", IsVolatile = true, IsMacroType = true)]
        public static object CountUnique([LocalizedExcelArgument("UDF_COUNT_UNIQUE_PROVIDE_THE_REFERENCE_OF_THE_RANGE_THAT_CONTAINS_THE_DATA_WHERE_YOU_WANT_TO_COUNT_THE_NUMBER_OF_VISIBLE_VALUES_MAXIMUM_65536_CELLS", Name = "range", AllowReference = true)] object range)
        {
            Range cells = UdfHelper.ReferenceToRange(range);
            if (cells == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            // Ranges of more than 65536 cells give the error text before any cell is read.
            if (cells.Count > 65536)
            {
                return DEFAULT_ERROR_STRING;
            }
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            foreach (Range cellIterator in cells.Cells)
            {
                // Blank cells have a null Value and are skipped, so they never add a key.
                if (cellIterator.Value != null)
                {
                    // Values are compared after ToString, so the number 3 and the text "3" count
                    // as one value, while text comparison stays case-sensitive.
                    string value = cellIterator.Value.ToString();
                    if (!dictionary.ContainsKey(value))
                    {
                        dictionary[value] = 0;
                    }
                }
            }
            // Example: A1:A5 holding 3, "x", 3, blank and "3" yields the keys "3" and "x", so the
            // result is 2.
            return (object)dictionary.Count;
        }


        /// <summary>
        /// Contents are not examined, so empty visible cells count as well.
        /// </summary>
        [LocalizedExcelFunction("UDF_COUNT_VISIBLE_RETURNS_THE_NUMBER_OF_VISIBLE_CELLS_IN_THE_REFERENCE_RANGEXEXAMPLE_COLON_COUNTVISIBLE_A1_COLONA10_RETURNS_5_IF_ONLY_HALF_THE_CELLS_ARE_CURRENTLY_VISIBLE_IN_THE_RANGE_A1_COLONA10", Name = "CountVisible", IsVolatile = true, IsMacroType = true)]
        public static object CountVisible([LocalizedExcelArgument("UDF_COUNT_VISIBLE_PROVIDE_THE_REFERENCE_OF_THE_RANGE_THAT_CONTAINS_THE_DATA_WHERE_YOU_WANT_TO_COUNT_THE_NUMBER_OF_UNIQUE_VALUES", Name = "range", AllowReference = true)] object range)
        {
            Range cells = UdfHelper.ReferenceToRange(range);
            if (cells == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            int cellCount = 0;
            foreach (Range cell in cells)
            {
                // A cell counts only when neither its row nor its column is hidden, so rows hidden
                // by a filter drop out. Example: A1:A10 with rows 2 to 6 hidden returns 5.
                if (!cell.EntireRow.Hidden && !cell.EntireColumn.Hidden)
                {
                    cellCount++;
                }
            }
            return cellCount;
        }

        /// <summary>
        /// Takes a cell reference, not a sheet name; both failure checks below return the error
        /// text.
        /// </summary>
        [LocalizedExcelFunction("UDF_USED_RANGE_RETURNS_THE_ADDRESS_OF_THE_RANGE_THAT_IS_BEING_USED_IN_THE_DEFINED_SHEETXEXAMPLE_COLON_USEDRANGE_SHEET1_RETURNS_A1_COLOND10_IF_THERE_IS_NO_DATA_IN_SHEET1_THAT_IS_BELOW_THE_10TH_ROW_OR_FURTHER_RIGHT_THAN_THE_D_COLUMN", LINE_SEPARATOR, Name = "UsedRange", IsVolatile = true, IsMacroType = true)]
        public static string UsedRange([LocalizedExcelArgument("UDF_USED_RANGE_ENTER_THE_NAME_OF_THE_SHEET_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_USED_RANGE_ADDRESS_SHEET_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING", Name = "cell_in_sheet", AllowReference = true)] object cell_in_sheet)
        {
            Range cell = UdfHelper.ReferenceToRange(cell_in_sheet);
            Application newEApplication = ExcelDnaUtil.Application as Application;
            if (newEApplication == null || cell == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            // The used range is read from the sheet that holds the given cell, in its own
            // workbook.
            Range usedRange = cell.Worksheet.UsedRange as Range;
            if (usedRange == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            // Returned in absolute A1 form, so a used area from A1 to D10 gives "$A$1:$D$10".
            // Excel's UsedRange also takes in cells that only carry formatting, so it can reach
            // past the last value.
            return usedRange.Address[Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value];
        }

        #endregion

        #region Text

        /// <summary>
        /// Totals, over every cell of the range, the number of words UdfHelper.GetWords returns, so
        /// the splitting rules live in that helper.
        /// </summary>
        [LocalizedExcelFunction("UDF_COUNT_WORDS_RETURNS_THE_NUMBER_OR_WORDS_IN_A_RANGE_THAT_CONTAINS_TEXTXEXAMPLE_COLON_COUNTWORDS_A1_RETURNS_2_IF_THERE_ARE_2_DIFFERENT_WORDS_SEPARATED_BY_A_SPACE_IN_A1", LINE_SEPARATOR, Name = "CountWords", IsVolatile = true, IsMacroType = true)]
        public static object CountWords([LocalizedExcelArgument("UDF_COUNT_WORDS_PROVIDE_THE_REFERENCE_OF_THE_RANGE_THAT_CONTAINS_THE_TEXT_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_NUMBER_OF_WORDS", Name = "range", AllowReference = true)] object range)
        {
            Range cellsRange = UdfHelper.ReferenceToRange(range);
            if (cellsRange == null)
            {
                return DEFAULT_ERROR_STRING;
            }
            int result = 0;
            foreach (Range cell in cellsRange)
            {
                // Example: A1 holding two words and A2 holding three give a total of 5.
                List<string> wordsInCell = UdfHelper.GetWords(cell);
                result = result + wordsInCell.Count;
            }
            return result;
        }

        /// <summary>
        /// Looks up a slicer cache by name in the active workbook and lists the names of its
        /// selected items. When all are selected it returns a translated all-items text, and when
        /// none are, a translated no-selection text.
        /// </summary>
        [LocalizedExcelFunction("UDF_SLICER_ITEMS_RETURNS_THE_LIST_OF_ITEMS_SELECTED_IN_THE_DEFINED_SLICERXEXAMPLE_COLON_SLICERITEMS_SLICER_FIELD1_RETURNS_THE_LIST_OF_ALL_ITEMS_SELECTED_IN_THE_SLICER_SLICER_FIELD1_SEPARATED_BY_A_COMMA", LINE_SEPARATOR, Name = "SlicerItems", IsVolatile = true)]
        public static string SlicerItems([LocalizedExcelArgument("UDF_SLICER_ITEMS_ENTER_THE_NAME_OF_THE_SLICER_OF_WHICH_YOU_WANT_TO_EXTRACT_THE_SELECTED_ITEMS_SLICER_NAME_SHOULD_BE_PROVIDED_AS_A_TEXT_STRING_TO_FIND_A_SLICER_S_NAME_RIGHT_CLICK_IT_CLICK_SLICER_SETTINGS_AND_LOOK_FOR_NAME_TO_USE_IN_FORMULAS", Name = "slicer_name")] string slicer_name)
        {
            try
            {
                // Connect to the active instance of Microsoft Excel
                Application newEApplication = ExcelDnaUtil.Application as Application;
                if (newEApplication == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                string selectedItems = string.Empty;
                // Any exception from this lookup or the loop lands in the catch, which returns the
                // same translated not-found message as the null check below.
                SlicerCache slicerCache = newEApplication.ActiveWorkbook.SlicerCaches[slicer_name];
                long selectedCount = 0;
                if (slicerCache == null)
                {
                    return string.Format(Translations.UDF_SLICER_ITEMS_NO_SLICER_WITH_THE_NAME_X_WAS_FOUND_TO_FIND_A_SLICER_S_NAME_RIGHT_CLICK_IT_CLICK_SLICER_SETTINGS_AND_LOOK_FOR_NAME_TO_USE_IN_FORMULAS, slicer_name);
                }
                foreach (SlicerItem slicerItem in slicerCache.SlicerItems)
                {
                    if (slicerItem.Selected)
                    {
                        // The separator is added only once the string already has content.
                        // Example: selected items A, B and C give "A / B / C".
                        selectedItems = selectedItems + (string.IsNullOrEmpty(selectedItems) ? string.Empty : " / ") + slicerItem.Name;
                        selectedCount++;
                    }
                }
                if (selectedItems.Length > 0)
                {
                    // Compares the number selected with the total item count. Example: 4 of 4
                    // selected replaces the list with the all-items text, while 3 of 4 keeps the
                    // list.
                    if (selectedCount == slicerCache.SlicerItems.Count)
                    {
                        selectedItems = Translations.UDF_SLICER_ITEMS_ALL_ITEMS;
                    }
                }
                else
                {
                    // Reached only when no item was selected, since the list is empty exactly
                    // then.
                    selectedItems = Translations.UDF_SLICER_ITEMS_NO_ITEMS_ARE_SELECTED_IN_THE_SLICER;
                }
                return selectedItems;
            }
            catch (Exception)
            {
                return string.Format(Translations.UDF_SLICER_ITEMS_NO_SLICER_WITH_THE_NAME_X_WAS_FOUND_TO_FIND_A_SLICER_S_NAME_RIGHT_CLICK_IT_CLICK_SLICER_SETTINGS_AND_LOOK_FOR_NAME_TO_USE_IN_FORMULAS, slicer_name);
            }

        }

        /// <summary>
        /// Scans the whole first column of table_array, not stopping at the first match like
        /// VLOOKUP. It returns, as text, the largest integer found beside any key equal to the
        /// lookup value.
        /// </summary>
        [LocalizedExcelFunction("UDF_VLOOKUP_MAX_VLOOLUP_MAX_RETURNS_THE_MAXIMUM_VALUE_OF_ALL_RESULTS_THAT_MATCH_LOOKUP_VALUE", Name = "Vlookup_Max", IsVolatile = true, IsMacroType = true)]
        public static string Vlookup_Max([LocalizedExcelArgument("UDF_VLOOKUP_MAX_PROVIDE_THE_REFERENCE_OF_THE_CELL_CONTAINING_THE_KEY_FOR_WHICH_YOU_ARE_LOOKING_TO_THE_MAXIMUM_OF_CORRESPONDING_VALUES", Name = "lookup_value", AllowReference = true)] object lookup_value, [LocalizedExcelArgument("UDF_VLOOKUP_MAX_PROVIDE_THE_REFERENCE_OF_THE_RANGE_CONTAINING_THE_LOOKUP_VALUE_IN_THE_LEFTMOST_COLUMN_AND_THE_EXPECTED_RESULT_IN_ANY_OTHER_COLUMN", Name = "table_array", AllowReference = true)] object table_array, [LocalizedExcelArgument("UDF_VLOOKUP_MAX_PROVIDE_THE_NUMBER_OF_THE_COLUMN_THAT_CONTAINS_THE_EXPECTED_RESULT", Name = "column_number")] int column_number)
        {
            try
            {
                // A non-empty text lookup_value is used as given. Anything else is treated as a
                // reference and replaced by its cell's Value as text; a failure there reaches the
                // catch.
                string lookupValue = lookup_value as string;
                if (string.IsNullOrEmpty(lookupValue))
                {
                    Range lookupRange = UdfHelper.ReferenceToRange(lookup_value);
                    lookupValue = lookupRange.Value.ToString();
                }
                Range tableRange = UdfHelper.ReferenceToRange(table_array);
                if (tableRange == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                int result = 0;
                bool resultFound = true;
                foreach (Range cells in tableRange.Columns[1].Cells)
                {
                    // Keys are matched on their ToString forms, so a key cell holding the number 5
                    // matches a lookup cell holding 5. Text matching is exact and case-sensitive.
                    if (cells.Value != null && cells.Value.ToString() == lookupValue)
                    {
                        // column_number counts from the key column, so 1 is the key itself.
                        // Example: 3 reads the cell two columns right of the matching key.
                        dynamic targetValue = cells.Offset[0, column_number - 1].Value;
                        if (targetValue == null)
                        {
                            // Blank result cells are skipped and do not count as a found value.
                            continue;
                        }

                        // A numeric value is converted to int with its fraction dropped, so 7.9
                        // becomes 7. A text value cannot be converted and ends in the catch,
                        // giving the error text.
                        int targetInteger = (int)targetValue;

                        // resultFound starts true and means no value has been taken yet. On the
                        // first match, initialResult is the value itself; after that it is the
                        // running result. Example: matches holding 5, 9 and 7 give 5, then 9, then
                        // stay at 9, so the function returns "9".
                        int initialResult = resultFound ? targetInteger : result;
                        resultFound = false;
                        if (targetInteger > initialResult)
                        {
                            result = targetInteger;
                        }
                        if (!(targetInteger > initialResult))
                        {
                            result = initialResult;
                        }
                    }
                }
                // Still true here means no matching key had a non-blank result, which gives the
                // error text.
                if (resultFound)
                {
                    return DEFAULT_ERROR_STRING;
                }
                return result.ToString();

            }
            catch (Exception)
            {
                // Any failure, including a blank lookup cell whose Value is null, gives #N/A.
                return DEFAULT_ERROR_STRING;
            }
        }

        /// <summary>
        /// Same scan and conversions as Vlookup_Max with the comparison reversed, so it keeps the
        /// smallest converted integer.
        /// </summary>
        [LocalizedExcelFunction("UDF_VLOOKUP_MIN_VLOOLUP_MIN_RETURNS_THE_MINIMUM_VALUE_OF_ALL_RESULTS_THAT_MATCH_LOOKUP_VALUE", Name = "Vlookup_Min", IsVolatile = true, IsMacroType = true)]
        public static string Vlookup_Min([LocalizedExcelArgument("UDF_VLOOKUP_MIN_PROVIDE_THE_REFERENCE_OF_THE_CELL_CONTAINING_THE_KEY_FOR_WHICH_YOU_ARE_LOOKING_TO_THE_MINIMUM_OF_CORRESPONDING_VALUES", Name = "lookup_value", AllowReference = true)] object lookup_value, [LocalizedExcelArgument("UDF_VLOOKUP_MIN_PROVIDE_THE_REFERENCE_OF_THE_RANGE_CONTAINING_THE_LOOKUP_VALUE_IN_THE_LEFTMOST_COLUMN_AND_THE_EXPECTED_RESULT_IN_ANY_OTHER_COLUMN", Name = "table_array", AllowReference = true)] object table_array, [LocalizedExcelArgument("UDF_VLOOKUP_MIN_PROVIDE_THE_NUMBER_OF_THE_COLUMN_THAT_CONTAINS_THE_EXPECTED_RESULT", Name = "column_number")] int column_number)
        {
            try
            {
                string lookupValue = lookup_value as string;
                if (string.IsNullOrEmpty(lookupValue))
                {
                    Range lookupRange = UdfHelper.ReferenceToRange(lookup_value);
                    lookupValue = lookupRange.Value.ToString();
                }
                Range tableRange = UdfHelper.ReferenceToRange(table_array);
                if (tableRange == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                int result = 0;
                bool resultFound = true;
                foreach (Range cells in tableRange.Columns[1].Cells)
                {
                    if (cells.Value != null && cells.Value.ToString() == lookupValue)
                    {
                        dynamic targetValue = cells.Offset[0, column_number - 1].Value;
                        if (targetValue == null)
                        {
                            continue;
                        }

                        int targetInteger = (int)targetValue;

                        // The first match sets the result to its own value; later matches replace
                        // it only when smaller. Example: matches holding 5, 9 and 3 give 5, stay
                        // at 5, then 3, so the function returns "3".
                        int initialResult = resultFound ? targetInteger : result;
                        resultFound = false;
                        if (targetInteger < initialResult)
                        {
                            result = targetInteger;
                        }
                        if (!(targetInteger < initialResult))
                        {
                            result = initialResult;
                        }
                    }
                }
                if (resultFound)
                {
                    return DEFAULT_ERROR_STRING;
                }
                return result.ToString();

            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }

        /// <summary>
        /// Horizontal form of Vlookup_Max: keys are read along the first row of table_array, and
        /// results are read row_number rows down, where 1 is the key row itself.
        /// </summary>
        [LocalizedExcelFunction("UDF_HLOOKUP_MAX_RETURNS_THE_MAXIMUM_VALUE_OF_ALL_RESULTS_THAT_MATCH_LOOKUP_VALUE", Name = "Hlookup_Max", IsVolatile = true, IsMacroType = true)]
        public static string Hlookup_Max([LocalizedExcelArgument("UDF_HLOOKUP_MAX_PROVIDE_THE_REFERENCE_OF_THE_CELL_CONTAINING_THE_KEY_FOR_WHICH_YOU_ARE_LOOKING_TO_THE_MAXIMUM_OF_CORRESPONDING_VALUES", Name = "lookup_value", AllowReference = true)] object lookup_value, [LocalizedExcelArgument("UDF_HLOOKUP_MAX_PROVIDE_THE_REFERENCE_OF_THE_RANGE_CONTAINING_THE_LOOKUP_VALUE_IN_THE_TOPMOST_ROW_AND_THE_EXPECTED_RESULT_IN_ANY_OTHER_ROW", Name = "table_array", AllowReference = true)] object table_array, [LocalizedExcelArgument("UDF_HLOOKUP_MAX_PROVIDE_THE_NUMBER_OF_THE_ROW_THAT_CONTAINS_THE_EXPECTED_RESULT", Name = "row_number")] int row_number)
        {
            try
            {
                string lookupValue = lookup_value as string;
                if (string.IsNullOrEmpty(lookupValue))
                {
                    Range lookupRange = UdfHelper.ReferenceToRange(lookup_value);
                    lookupValue = lookupRange.Value.ToString();
                }
                Range tableRange = UdfHelper.ReferenceToRange(table_array);
                if (tableRange == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                int result = 0;
                bool resultFound = true;
                foreach (Range cells in tableRange.Rows[1].Cells)
                {
                    if (cells.Value != null && cells.Value.ToString() == lookupValue)
                    {
                        // Example: row_number 4 reads the cell three rows below the matching key.
                        dynamic targetValue = cells.Offset[row_number - 1, 0].Value;
                        if (targetValue == null)
                        {
                            continue;
                        }

                        int targetInteger = (int)targetValue;

                        int initialResult = resultFound ? targetInteger : result;
                        resultFound = false;
                        if (targetInteger > initialResult)
                        {
                            result = targetInteger;
                        }
                        if (!(targetInteger > initialResult))
                        {
                            result = initialResult;
                        }
                    }
                }
                if (resultFound)
                {
                    return DEFAULT_ERROR_STRING;
                }
                return result.ToString();

            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }
        /// <summary>
        /// Horizontal form of Vlookup_Min: keys come from the first row, and the smallest converted
        /// integer found row_number rows down is returned as text.
        /// </summary>
        [LocalizedExcelFunction("UDF_HLOOKUP_MIN_RETURNS_THE_MINIMUM_VALUE_OF_ALL_RESULTS_THAT_MATCH_LOOKUP_VALUE", Name = "Hlookup_Min", IsVolatile = true, IsMacroType = true)]
        public static string Hlookup_Min([LocalizedExcelArgument("UDF_HLOOKUP_MIN_PROVIDE_THE_REFERENCE_OF_THE_CELL_CONTAINING_THE_KEY_FOR_WHICH_YOU_ARE_LOOKING_TO_THE_MINIMUM_OF_CORRESPONDING_VALUES", Name = "lookup_value", AllowReference = true)] object lookup_value, [LocalizedExcelArgument("UDF_HLOOKUP_MIN_PROVIDE_THE_REFERENCE_OF_THE_RANGE_CONTAINING_THE_LOOKUP_VALUE_IN_THE_TOPMOST_ROW_AND_THE_EXPECTED_RESULT_IN_ANY_OTHER_ROW", Name = "table_array", AllowReference = true)] object table_array, [LocalizedExcelArgument("UDF_HLOOKUP_MIN_PROVIDE_THE_NUMBER_OF_THE_ROW_THAT_CONTAINS_THE_EXPECTED_RESULT", Name = "row_number")] int row_number)
        {
            try
            {
                string lookupValue = lookup_value as string;
                if (string.IsNullOrEmpty(lookupValue))
                {
                    Range lookupRange = UdfHelper.ReferenceToRange(lookup_value);
                    lookupValue = lookupRange.Value.ToString();
                }
                Range tableRange = UdfHelper.ReferenceToRange(table_array);
                if (tableRange == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                int result = 0;
                bool resultFound = true;
                foreach (Range cells in tableRange.Rows[1].Cells)
                {
                    if (cells.Value != null && cells.Value.ToString() == lookupValue)
                    {
                        dynamic targetValue = cells.Offset[row_number - 1, 0].Value;
                        if (targetValue == null)
                        {
                            continue;
                        }

                        int targetInteger = (int)targetValue;

                        int initialResult = resultFound ? targetInteger : result;
                        resultFound = false;
                        if (targetInteger < initialResult)
                        {
                            result = targetInteger;
                        }
                        if (!(targetInteger < initialResult))
                        {
                            result = initialResult;
                        }
                    }
                }
                if (resultFound)
                {
                    return DEFAULT_ERROR_STRING;
                }
                return result.ToString();

            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }
        #endregion

        #region Financial

        /// <summary>
        /// Computes (ending / beginning) raised to (1 / years), minus 1. The result is rounded to
        /// four places with Excel's ROUND and handed as text to FormatHelper.AsPercentageValue.
        /// </summary>
        [LocalizedExcelFunction("UDF_CAGR_RETURNS_THE_COMPOUND_ANNUAL_GROWTH_RATE_BETWEEN_2_VALUES_FOR_A_GIVE_NUMBER_OF_YEARSXEXAMPLE_COLON_CAGR_130_100_4_RETURNS_7", LINE_SEPARATOR, Name = "CAGR", IsVolatile = true)]
        public static object CAGR([LocalizedExcelArgument("UDF_CAGR_PROVIDE_THE_VALUE_OF_THE_SERIES_AT_THE_END_OF_THE_PERIOD_CONSIDERED_FOR_THE_CAGR", Name = "ending_value")] double ending_value, [LocalizedExcelArgument("UDF_CAGR_PROVIDE_THE_VALUE_OF_THE_SERIES_AT_THE_BEGINNING_OF_THE_PERIOD_CONSIDERED_FOR_THE_CAGR_BEGINNING_VALUE_CANNOT_BE_NULL", Name = "beginning_value")] double beginning_value, [LocalizedExcelArgument("UDF_CAGR_PROVIDE_THE_NUMBER_OF_YEARS_ON_WHICH_THE_CAGR_IS_PERFORMED_IE_THE_NUMBER_OF_YEARS_SEPARATING_THE_ENDING_VALUE_FROM_THE_BEGINNING_VALUE", Name = "number_of_years")] double number_of_years)
        {
            try
            {
                // Connect to the active instance of Microsoft Excel
                Application newEApplication = ExcelDnaUtil.Application as Application;
                if (newEApplication == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                // Helper.AreEquals guards the division, so a zero beginning value gives the error
                // text.
                if (Helper.AreEquals(beginning_value, 0))
                {
                    return DEFAULT_ERROR_STRING;
                }
                // The exponent 1 / number_of_years needs a positive year count; zero or less gives
                // the error text.
                if (number_of_years <= 0)
                {
                    return DEFAULT_ERROR_STRING;
                }
                // Example: 130, 100 and 4 give 1.3 raised to 0.25, minus 1, which is about
                // 0.06779.
                double p = Math.Pow(ending_value / beginning_value, ((double)1 / number_of_years)) - 1;
                // Rounding gives 0.0678 for that example. The current culture sets the decimal
                // separator of the text passed to the percentage formatter.
                string result = newEApplication.WorksheetFunction.Round((double)p, 4).ToString(System.Globalization.CultureInfo.CurrentCulture);
                return FormatHelper.AsPercentageValue(result);
            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// Returns the word at a one-based position, taken either from literal text or from a
        /// referenced cell.
        /// </summary>
        [LocalizedExcelFunction("UDF_WORD_N_RETURNS_THE_N_TH_WORD_FROM_A_TEXTXEXAMPLE_COLON_WORD_N_I_REALLY_LOVE_USING_POWER_USER_3_RETURNS_LOVE", LINE_SEPARATOR, Name = "Word_n", IsVolatile = true, IsMacroType = true)]
        public static string Word_n([LocalizedExcelArgument("UDF_WORD_N_TEXT_OR_REFERENCE_FROM_WHICH_YOU_WANT_TO_EXTRACT_THE_N_TH_WORD", Name = "text", AllowReference = true)] object text, [LocalizedExcelArgument("UDF_WORD_N_PROVIDE_THE_POSITION_OF_THE_WORD_YOU_WANT_TO_EXTRACT_THE_VALUE_SHOULD_BE_AN_INTEGER", Name = "word_position")] int word_position)
        {
            try
            {
                // Connect to the active instance of Microsoft Excel
                Application newEApplication = ExcelDnaUtil.Application as Application;
                if (newEApplication == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                List<string> words;
                // Non-empty text is split by the string overload of GetWords. Anything else,
                // including an empty string, is treated as a reference and split by the Range
                // overload.
                string textString = text as string;
                if (string.IsNullOrEmpty(textString))
                {
                    Range reference = UdfHelper.ReferenceToRange(text);
                    words = UdfHelper.GetWords(reference);
                }
                else
                {
                    words = UdfHelper.GetWords(textString);
                }
                // Positions below 1 or past the last word give the error text, which also keeps
                // the index below within bounds.
                if (word_position < 1 || word_position > words.Count)
                {
                    return DEFAULT_ERROR_STRING;
                }
                // Converts the one-based position to the list index. Example: five words and
                // position 3 return words[2], the third word.
                return words[word_position - 1];
            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }

        /// <summary>
        /// Joins the displayed text of every cell in the range, putting the separator only between
        /// cells.
        /// </summary>
        [LocalizedExcelFunction("UDF_CONCATENATE_RANGE_RETURNS_THE_CONCATENATION_OF_ALL_CELLS_WITHIN_THE_DEFINED_RANGE", Name = "Concatenate_Range", IsVolatile = true, IsMacroType = true)]
        public static string Concatenate_Range([LocalizedExcelArgument("UDF_CONCATENATE_RANGE_PROVIDE_THE_RANGE_FROM_WHICH_YOU_WANT_TO_CONCATENATE_ALL_THE_CELLS", Name = "cell_range", AllowReference = true)] object cell_range, [LocalizedExcelArgument("UDF_CONCATENATE_RANGE_OPTIONALLY_ADD_A_A_SEPARATOR_BETWEEN_EACH_CELL_THAT_IS_CONCATENATEDTHE_SEPARATOR_IS_A_STRING_OF_CHARACTERS", Name = "[separator]", AllowReference = true)] string separator = "")
        {
            try
            {
                // Connect to the active instance of Microsoft Excel
                Application newEApplication = ExcelDnaUtil.Application as Application;
                if (newEApplication == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                Range range = UdfHelper.ReferenceToRange(cell_range);
                if (range == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                string result = string.Empty;
                int index = 0;
                // The range is enumerated left to right, then top to bottom, so a block is read
                // row by row.
                foreach (Range cell in range)
                {
                    index++;
                    // Text is the value as formatted on screen, so a cell showing 1.50 contributes
                    // "1.50", not "1.5".
                    result += (string)cell.Text;
                    // Comparing the running index with range.Count adds the separator after every
                    // cell but the last. Example: A1:A3 holding a, b and c with "-" give "a-b-c";
                    // with the default empty separator they give "abc".
                    if (index != range.Count)
                    {
                        result += separator;
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }

        /// <summary>
        /// Divides SUMPRODUCT(values, weights) by SUM(weights), both through WorksheetFunction, and
        /// returns the result as text in the current culture. Example: values 10 and 20 with
        /// weights 1 and 3 give (10 + 60) / 4 = 17.5.
        /// </summary>
        [LocalizedExcelFunction("UDF_WEIGHTED_AVERAGE_RETURNS_THE_AVERAGE_OF_VALUES_IN_A_COLUMN_WEIGHTED_BY_THE_VALUES_IN_ANOTHER_COLUMN", Name = "Weighted_Average", IsVolatile = true, IsMacroType = true)]
        public static object Weighted_Average([LocalizedExcelArgument("UDF_WEIGHTED_AVERAGE_PROVIDE_THE_RANGE_CONTAINING_THE_VALUES_YOU_ARE_CALCULATING_THE_AVERAGE_OF", Name = "values", AllowReference = true)] object values, [LocalizedExcelArgument("UDF_WEIGHTED_AVERAGE_PROVIDE_THE_RANGE_CONTAINING_THE_WEIGHTS_FOR_THE_AVERAGE", Name = "weights", AllowReference = true)] object weights)
        {
            try
            {
                // Connect to the active instance of Microsoft Excel
                Application newEApplication = ExcelDnaUtil.Application as Application;
                if (newEApplication == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                // Each argument is converted and checked on its own. SUMPRODUCT fails when the two
                // ranges differ in size, and that failure reaches the catch, giving the error
                // text.
                Range valuesReference = UdfHelper.ReferenceToRange(values);
                if (valuesReference == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                Range weightingsReference = UdfHelper.ReferenceToRange(weights);
                if (weightingsReference == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                // Rounded to 2 places. If the weights sum to zero,
                // the error lands in the catch and gives #N/A.
                return newEApplication.WorksheetFunction.Round(newEApplication.WorksheetFunction.SumProduct(valuesReference, weightingsReference) / newEApplication.WorksheetFunction.Sum(weightingsReference), 2).ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }

        /// <summary>
        /// Returns (ending - beginning) / beginning rounded to two places, formatted by
        /// FormatHelper.AsPercentageValue. Each argument may be a reference or a plain number.
        /// Example: 100 and 120 give 20 / 100 = 0.2.
        /// </summary>
        [LocalizedExcelFunction("UDF_PERCENT_CHANGE_RETURNS_THE_PERCENTAGE_THAT_CHANGES_ONE_VALUE_INTO_ANOTHERXEXAMPLE_COLON_PERCENT_CHANGE_100_120_RETURNS_20", LINE_SEPARATOR, Name = "Percent_Change", IsVolatile = true, IsMacroType = true)]
        public static object Percent_Change([LocalizedExcelArgument("UDF_PERCENT_CHANGE_INITIAL_VALUE_BEFORE_THE_PERCENT_CHANGE", Name = "beginning_value", AllowReference = true)] object beginning_value, [LocalizedExcelArgument("UDF_PERCENT_CHANGE_NEW_VALUE_AFTER_THE_PERCENT_CHANGE_IS_APPLIED", Name = "ending_value", AllowReference = true)] object ending_value)
        {
            try
            {
                Application newEApplication = ExcelDnaUtil.Application as Application;
                if (newEApplication == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                double endingValue;
                // The ending value is resolved first. If the argument does not convert to a range,
                // it is unboxed as a double.
                Range endingRange = UdfHelper.ReferenceToRange(ending_value);
                if (endingRange == null)
                {
                    if (ending_value != null)
                    {
                        // Unboxing needs an actual boxed double, so a text argument throws here
                        // and the catch returns the error text.
                        endingValue = (double)ending_value;
                    }
                    else
                    {
                        return DEFAULT_ERROR_STRING;
                    }
                }
                else
                {
                    // The cell's Value is assigned to a double, so a blank or text cell cannot
                    // convert and also ends in the catch.
                    endingValue = endingRange.Value;
                }
                double beginningValue;
                // The beginning value goes through the same steps as the ending value, after it.
                Range beginningRange = UdfHelper.ReferenceToRange(beginning_value);
                if (beginningRange == null)
                {
                    if (beginning_value != null)
                    {
                        beginningValue = (double)beginning_value;
                    }
                    else
                    {
                        return DEFAULT_ERROR_STRING;
                    }
                }
                else
                {
                    beginningValue = beginningRange.Value;
                }
                // The current culture sets the decimal separator of the rounded text before
                // percentage formatting.
                string result = newEApplication.WorksheetFunction.Round((endingValue - beginningValue) / beginningValue, 2).ToString(System.Globalization.CultureInfo.CurrentCulture);
                return FormatHelper.AsPercentageValue(result);
            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }

        /// <summary>
        /// Computes SQRT(SUMSQ(x) / COUNT(x)) over the referenced values, rounded to two places,
        /// and returns it as text in the current culture. Example: 3 and 4 give the square root of
        /// (9 + 16) / 2 = 12.5, about 3.5355, shown as 3.54.
        /// </summary>
        [LocalizedExcelFunction("UDF_RMS_RETURNS_THE_ROOT_MEAN_SQUARE_OF_A_SET_OF_DATA", Name = "RMS", IsVolatile = true, IsMacroType = true)]
        public static string RMS([LocalizedExcelArgument("UDF_RMS_ARRAY_OF_DATA_TO_WHICH_THE_RMS_FORMULA_IS_APPLIED", Name = "array", AllowReference = true)] object array)
        {
            try
            {
                // Connect to the active instance of Microsoft Excel
                Application newEApplication = ExcelDnaUtil.Application as Application;
                if (newEApplication == null)
                {
                    return DEFAULT_ERROR_STRING;
                }
                Range arrayReference = UdfHelper.ReferenceToRange(array);
                // SUMSQ and COUNT take only the numbers in the array of values, so text cells drop
                // out of both the sum and the count. If ReferenceToRange gives null, reading Value
                // throws and the catch returns the error text.
                return newEApplication.WorksheetFunction.Round(Math.Sqrt(newEApplication.WorksheetFunction.SumSq(arrayReference.Value) / newEApplication.WorksheetFunction.Count(arrayReference.Value)), 2).ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return DEFAULT_ERROR_STRING;
            }
        }
        #endregion
        #endregion
    }
}
