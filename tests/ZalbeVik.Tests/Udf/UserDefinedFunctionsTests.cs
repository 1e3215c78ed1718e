/*
 * Calls the worksheet functions directly, as ExcelDna would, against a workbook that the
 * constructor builds for each test. The constructor assigns ExcelDnaUtil.Application because the
 * functions reach sheets, names and shapes through that static. The "ExcelDnaUtil" collection
 * keeps these tests from overwriting it in parallel. Ref wraps an address in an ExcelReference,
 * the form in which reference arguments arrive. Many functions return strings and give "#N/A" for
 * a missing sheet, no match, or a zero or missing argument.
 */
using System.Globalization;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using Xunit;
using ZalbeVik_UDF;

namespace ZalbeVik.Tests.Udf
{
    /// <summary>
    /// The worksheet functions called as ExcelDna calls them, on a stand-in workbook:
    /// sheet "Data" holds keys in A2:A5, values in B2:B5 and weights in C2:C3.
    /// </summary>
    [Collection("ExcelDnaUtil")]
    public class UserDefinedFunctionsTests
    {
        private readonly Workbook _workbook;
        private readonly Worksheet _sheet;

        public UserDefinedFunctionsTests()
        {
            Application application = new Application();
            _workbook = application.Workbooks.Add();
            _sheet = (Worksheet)_workbook.Worksheets[1];
            _sheet.Name = "Data";
            // Row 0 holds the headers. Null entries leave C4:C5 empty, which the weighted average
            // and the blank-skipping lookups rely on.
            object[,] data =
            {
                { "key", "value", "weight" },
                { "a", 3.0, 1.0 },
                { "b", 7.0, 3.0 },
                { "a", 5.0, null },
                { "b", 2.0, null },
            };
            for (int r = 0; r < data.GetLength(0); r++)
            {
                for (int c = 0; c < data.GetLength(1); c++)
                {
                    if (data[r, c] != null)
                    {
                        // Excel cells are 1-based, so data[0, 0] lands in A1.
                        _sheet.Cells[r + 1, c + 1].Value = data[r, c];
                    }
                }
            }
            // Each test has its own application, so the static must be reassigned every time.
            ExcelDnaUtil.Application = application;
        }

        // A reference argument, as ExcelDna passes it to a function that allows references.
        private ExcelReference Ref(string address)
        {
            return new ExcelReference(_sheet.Range[address]);
        }

        [Fact]
        public void ExistenceChecks_ReportMissingSheetAsNotAvailable()
        {
            _workbook.Names.Add("Table", "=Data!$A$1:$C$5");
            _sheet.Shapes.AddShape(Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle, 10, 10, 50, 20).Name = "Box";
            _sheet.Range["D1"].Formula = "=B2*2";

            // "data" matches the sheet "Data", so sheet names are compared without regard to case.
            Assert.Equal("True", UserDefinedFunctions.SheetExists("data"));
            Assert.Equal("False", UserDefinedFunctions.SheetExists("Other"));
            Assert.Equal("True", UserDefinedFunctions.RangeExists("Data", "Table"));
            Assert.Equal("False", UserDefinedFunctions.RangeExists("Data", "Nothing"));
            // A missing sheet gives "#N/A" rather than "False", unlike a missing name on a sheet
            // that exists.
            Assert.Equal("#N/A", UserDefinedFunctions.RangeExists("Other", "Table"));
            Assert.Equal("True", UserDefinedFunctions.ShapeExists("Data", "Box"));
            Assert.Equal("False", UserDefinedFunctions.ShapeExists("Data", "Circle"));
            Assert.True(UserDefinedFunctions.HasFormulas(Ref("D1")));
            Assert.False(UserDefinedFunctions.HasFormulas(Ref("A1")));
            _sheet.Range["E1:F1"].Merge();
            // F1 is not the top-left cell of E1:F1, yet it still reports merged.
            Assert.True(UserDefinedFunctions.IsMerged(Ref("F1")));
            Assert.False(UserDefinedFunctions.IsMerged(Ref("A1")));
            // The sheet name comes back in bracketed workbook form, such as "[Book]Data".
            Assert.Equal("[" + _workbook.Name + "]Data", UserDefinedFunctions.SheetName(Ref("B2")));
        }

        [Fact]
        public void LastCellAndUsedRange_AreBottomRightOfContent()
        {
            _sheet.Range["E2"].Value = "far";
            _sheet.Range["E5"].Value = 10.0;

            // E5 is the furthest row and column with content: row 5, and column E is number 5.
            Assert.Equal("$E$5", UserDefinedFunctions.LastCellAddress("Data"));
            Assert.Equal("5", UserDefinedFunctions.LastRowNumber("Data"));
            Assert.Equal("5", UserDefinedFunctions.LastColumnNumber("Data"));
            // LastCell returns the content of E5 as text, "10".
            Assert.Equal("10", UserDefinedFunctions.LastCell("Data"));
            Assert.Equal("#N/A", UserDefinedFunctions.LastCell("Other"));
            _sheet.Range["F6:G7"].Merge();
            // Merging the empty F6:G7 extends the used range to G7. The C3 reference only
            // identifies the sheet.
            Assert.Equal("$A$1:$G$7", UserDefinedFunctions.UsedRange(Ref("C3")));
        }

        [Fact]
        public void SumColorCountColorAndSumFromAllSheets()
        {
            _sheet.Range["B2"].Interior.ColorIndex = 6;
            _sheet.Range["B4"].Interior.ColorIndex = 6;
            _sheet.Range["B3"].Interior.ColorIndex = 3;

            // B2 (3) and B4 (5) share colour index 6 with B2, giving 3 + 5 = 8. B3, with index 3,
            // and the unfilled B5 are left out.
            Assert.Equal(8.0, UserDefinedFunctions.SumColor(Ref("B2:B5"), Ref("B2")));
            // B2 and B4 match B4's colour, giving 2.
            Assert.Equal(2, UserDefinedFunctions.CountColor(Ref("B2:B5"), Ref("B4")));

            var other = (Worksheet)_workbook.Worksheets.Add();
            other.Range["B2"].Value = 10.0;
            _sheet.Activate();
            // Caller tells the function which sheet it was called from, so that sheet can be
            // included or left out.
            _workbook.Application.Caller = _sheet.Range["D9"];
            // With true, the sum includes the calling sheet: Data!B2 3 + other!B2 10 = 13. With
            // false, Data is left out, giving 10.
            Assert.Equal(13.0, UserDefinedFunctions.SumFromAllSheets(Ref("B2"), true));
            Assert.Equal(10.0, UserDefinedFunctions.SumFromAllSheets(Ref("B2"), false));
            // Recalculated while the other sheet is active, the calling sheet is still the one left out.
            other.Activate();
            Assert.Equal(10.0, UserDefinedFunctions.SumFromAllSheets(Ref("B2"), false));
        }

        [Fact]
        public void CountUniqueAndCountVisible()
        {
            // Hiding row 3 hides "b" in A3 and 7 in B3.
            _sheet.Range["A3"].EntireRow.Hidden = true;

            // A2:A6 holds a, b, a, b and a blank. The result is 2, so the blank A6 is not counted
            // as a value.
            Assert.Equal(2, UserDefinedFunctions.CountUnique(Ref("A2:A6")));
            // A2:B5 has 8 filled cells, and hiding row 3 removes 2 of them, leaving 6.
            Assert.Equal(6, UserDefinedFunctions.CountVisible(Ref("A2:B5")));
        }

        [Fact]
        public void TextFunctions_WordsConcatenationAndSlicerItems()
        {
            _sheet.Range["E1"].Value = "I really love using Power-user";
            _sheet.Range["E2"].Value = "two words";

            Assert.Equal("love", UserDefinedFunctions.Word_n("I really love using Power-user", 3));
            Assert.Equal("Power-user", UserDefinedFunctions.Word_n(Ref("E1"), 5));
            // "one" has only one word, so asking for word 2 gives "#N/A".
            Assert.Equal("#N/A", UserDefinedFunctions.Word_n("one", 2));
            // E1 has five words, E2 two and E3 none: 5 + 2 = 7.
            Assert.Equal(7, UserDefinedFunctions.CountWords(Ref("E1:E3")));
            // B2 and B3 (3 and 7) are joined with the separator, and the doubles are written
            // without decimals.
            Assert.Equal("3 | 7", UserDefinedFunctions.Concatenate_Range(Ref("B2:B3"), " | "));

            SlicerCache slicer = _workbook.SlicerCaches.Add2(_sheet.Range["A1:B5"], "value", "Slicer_value");
            // While no item is deselected, the translated all-items text is returned instead of a
            // list.
            Assert.Equal(Translations.UDF_SLICER_ITEMS_ALL_ITEMS, UserDefinedFunctions.SlicerItems("Slicer_value"));
            slicer.SlicerItems["7"].Selected = false;
            // After 7 is deselected, the selected items 3, 5 and 2 are joined with " / ".
            Assert.Equal("3 / 5 / 2", UserDefinedFunctions.SlicerItems("Slicer_value"));
        }

        [Fact]
        public void Lookups_KeepMaxOrMinOfMatches()
        {
            // Key "a" matches B2 = 3 and B4 = 5, and Max keeps 5. Min takes its key from the A2
            // reference, also "a", and keeps 3.
            Assert.Equal("5", UserDefinedFunctions.Vlookup_Max("a", Ref("A2:B5"), 2));
            Assert.Equal("3", UserDefinedFunctions.Vlookup_Min(Ref("A2"), Ref("A2:B5"), 2));
            Assert.Equal("#N/A", UserDefinedFunctions.Vlookup_Max("z", Ref("A2:B5"), 2));
            // "value" is the header in B1, and row 3 of B1:C3 is B3 = 7. "weight" is in C1, and
            // row 2 of B1:C2 is C2 = 1.
            Assert.Equal("7", UserDefinedFunctions.Hlookup_Max("value", Ref("B1:C3"), 3));
            Assert.Equal("1", UserDefinedFunctions.Hlookup_Min("weight", Ref("B1:C2"), 2));
            // A blank key cell in the table is passed over.
            Assert.Equal("5", UserDefinedFunctions.Vlookup_Max("a", Ref("A2:B6"), 2));
            Assert.Equal("7", UserDefinedFunctions.Hlookup_Max("value", Ref("B1:D3"), 3));
        }

        [Fact]
        public void Arithmetic_ZeroOrMissingArgumentGivesNotAvailable()
        {
            // With arguments end 130, start 100 and 4 years: (130 / 100)^(1/4) − 1 = 1.0678 − 1 ≈
            // 0.0678. FormatHelper then formats this as a percentage.
            Assert.Equal(FormatHelper.AsPercentageValue(0.0678.ToString(CultureInfo.CurrentCulture)), UserDefinedFunctions.CAGR(130, 100, 4));
            // A zero start value or zero years both give "#N/A" instead of a division by zero.
            Assert.Equal("#N/A", UserDefinedFunctions.CAGR(130, 0, 4));
            Assert.Equal("#N/A", UserDefinedFunctions.CAGR(130, 100, 0));
            // B2 holds 3: (3.6 − 3) / 3 = 0.2.
            Assert.Equal(FormatHelper.AsPercentageValue(0.2.ToString(CultureInfo.CurrentCulture)), UserDefinedFunctions.Percent_Change(Ref("B2"), 3.6));
            Assert.Equal("#N/A", UserDefinedFunctions.Percent_Change(ExcelMissing.Value, 120.0));
            // Both a missing argument and a zero base value give "#N/A".
            Assert.Equal("#N/A", UserDefinedFunctions.Percent_Change(0.0, 5.0));
            // (3×1 + 7×3) / (1 + 3) = 24 / 4 = 6.
            Assert.Equal(6.ToString(CultureInfo.CurrentCulture), UserDefinedFunctions.Weighted_Average(Ref("B2:B3"), Ref("C2:C3")));
            // √((3² + 7²) / 2) = √29 ≈ 5.385, which is returned rounded to 5.39 in the current
            // culture's format.
            Assert.Equal(5.39.ToString(CultureInfo.CurrentCulture), UserDefinedFunctions.RMS(Ref("B2:B3")));
            Assert.Equal("#N/A", UserDefinedFunctions.RMS(ExcelMissing.Value));
        }
    }
}
