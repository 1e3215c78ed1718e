/*
 * Drives WorksheetManager.Instance, and once the action manager, against ranges prepared with
 * ExcelFixture.With, then reads the cells or shapes back. The operations read
 * Application.Selection, so each test selects its range first. A prompt answer must be queued in
 * InputBoxAnswers before the call that asks for it. Values reads a range cell by cell, row by row,
 * and returns a cell's formula when it has one, so expectations can tell a moved formula from its
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Notifications;
using Xunit;
using ZalbeVik.Model;
using ZalbeVik.Model.CustomUI.Ribbon;
using ZalbeVik.Model.Enums;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Tests.Model
{
    [Collection("Excel008")]
    public class WorksheetManagerTests
    {
        private static WorksheetManager Manager => WorksheetManager.Instance;

        [Fact]
        public void RibbonButtonReachesTheWorkbookThroughTheActionManager()
        {
            // Registers the ribbon controls so OnButtonClick can resolve btnCaseUpper.
            _ = new RibbonConstantsExcel().Dicts;
            var excel = new ExcelFixture().With("A1:A2", new object[] { "north sales" }, new object[] { 12.0 });
            excel["A3"].Formula = "=A1";
            excel["A1:A3"].Select();

            new OfficeActionManagerExcel().OnButtonClick("btnCaseUpper");

            Assert.Equal("NORTH SALES", excel["A1"].Value);
            Assert.Equal(12.0, excel["A2"].Value);
            // Only the text constant changes: the number keeps its value and A3 keeps its formula.
            Assert.Equal("=A1", excel["A3"].Formula);
        }

        [Fact]
        public void CaseChangesRewriteTextConstants()
        {
            var excel = new ExcelFixture().With("A1", new object[] { "hELLO wORLD. again" });
            var cell = excel["A1"];

            Manager.SentenceCase();
            // Sentence case capitalises only the first letter of the text, so "again" after the
            // full stop stays lower case. Proper case then capitalises each word, and toggle case
            // inverts every letter.
            Assert.Equal("Hello world. again", cell.Value);
            Manager.ProperCase();
            Assert.Equal("Hello World. Again", cell.Value);
            Manager.ToggleCase();
            Assert.Equal("hELLO wORLD. aGAIN", cell.Value);
            Manager.LowerCase();
            Assert.Equal("hello world. again", cell.Value);
        }

        [Fact]
        public void BordersDrawOnlyTheirOwnLines()
        {
            var excel = new ExcelFixture().With("B2:C3");

            Manager.VerticalBorders();
            var borders = excel["B2:C3"].Borders;
            Assert.Equal((int)XlLineStyle.xlContinuous, (int)borders[XlBordersIndex.xlInsideVertical].LineStyle);
            // Only the inside vertical line is drawn; the top edge keeps no line.
            Assert.Equal((int)XlLineStyle.xlLineStyleNone, (int)borders[XlBordersIndex.xlEdgeTop].LineStyle);

            Manager.AllBorders();
            Assert.Equal((int)XlLineStyle.xlContinuous, (int)excel["B2:C3"].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle);
        }

        [Fact]
        public void FlipsReverseRowsAndColumnsKeepingFormulas()
        {
            var excel = new ExcelFixture().With("A1:B3", new object[] { 1.0, 2.0 }, new object[] { 3.0, 4.0 }, new object[] { 5.0 });
            excel["B3"].Formula = "=A1";

            Manager.FlipVertically();
            // The three rows are reversed, so row 3 (5 and =A1) comes first. The formula text
            // stays "=A1" rather than being shifted.
            Assert.Equal(new object[] { 5.0, "=A1", 3.0, 4.0, 1.0, 2.0 }, Values(excel["A1:B3"]));

            Manager.FlipHorizontally();
            // The horizontal flip then exchanges the two columns within each row.
            Assert.Equal(new object[] { "=A1", 5.0, 4.0, 3.0, 2.0, 1.0 }, Values(excel["A1:B3"]));
        }

        [Fact]
        public void SwapExchangesTwoAreasOrTellsWhatItNeeds()
        {
            var excel = new ExcelFixture().With("A1", new object[] { "x", null, "y" });
            excel["A1"].Font.Bold = true;
            excel.Application.Union(excel["A1"], excel["C1"]).Select();

            Manager.SwapPositions();
            // The selection is two separate cells. SwapPositions exchanges only their values, so
            // the bold stays on A1 until SwapFormat moves it to C1.
            Assert.Equal(("y", "x"), ((string)excel["A1"].Value, (string)excel["C1"].Value));
            Manager.SwapFormat();
            Assert.Equal((false, true), ((bool)excel["A1"].Font.Bold, (bool)excel["C1"].Font.Bold));

            var notifications = new List<Notification>();
            void Listener(object sender, Notification n) => notifications.Add(n);
            NotificationManager.NotificationAdded += Listener;
            try
            {
                excel["A1:C1"].Select();
                // A1:C1 is one area, not two, so the swap posts a single notification and leaves
                // the cells as they were.
                Manager.SwapPositions();
            }
            finally
            {
                NotificationManager.NotificationAdded -= Listener;
            }
            Assert.Single(notifications);
            Assert.Equal("y", excel["A1"].Value);
        }

        [Fact]
        public void SwapPositionsExchangesTwoSelectedShapes()
        {
            var excel = new ExcelFixture();
            var first = Manager.CreateOfficeShape(MsoAutoShapeType.msoShapeRectangle, 10, 20, 30, 30);
            var second = Manager.CreateOfficeShape(MsoAutoShapeType.msoShapeOval, 100, 200, 30, 30);
            excel.ActiveSheet.Shapes.Range[new[] { first.Name, second.Name }].Select();

            Manager.SwapPositions();

            // Each shape takes the other's left and top.
            Assert.Equal((100f, 200f, 10f, 20f), (first.Left, first.Top, second.Left, second.Top));
        }

        [Fact]
        public void UnPivotTableListsEachValueWithItsLabels()
        {
            var excel = new ExcelFixture().With("A1:C3", new object[] { null, "Q1", "Q2" }, new object[] { "North", 1.0, 2.0 }, new object[] { "South", 3.0, 4.0 });

            Manager.UnPivotTable();

            var list = (Worksheet)excel.Application.ActiveWorkbook.Worksheets[2];
            // The list is read from the workbook's second worksheet. Each value gets a row with
            // its row label and column header, in row order. The empty corner cell A1 labels
            // nothing.
            Assert.Equal(new object[] { "North", "Q1", 1.0, "North", "Q2", 2.0, "South", "Q1", 3.0, "South", "Q2", 4.0 }, Values(list.Range["A1:C4"]));
        }

        [Fact]
        public void SelectFindsTheCellsOfTheChosenFormat()
        {
            var excel = new ExcelFixture().With("A1", new object[] { 1.0, 2.0, 3.0 }, new object[] { 4.0, 5.0, 6.0 });
            excel["B1"].Font.Bold = true;
            excel["C2"].Font.Bold = true;
            excel.ActiveSheet.Rows[2].Hidden = true;

            Manager.Select(SelectType.Bold);
            // With only A1 selected, the bold search still finds B1 and C2. C2 is found although
            // its row is hidden.
            Assert.Equal("$B$1,$C$2", ((Range)excel.Application.Selection).get_Address());

            excel["A1:C2"].Select();
            Manager.Select(SelectType.Visible);
            // Over A1:C2 with row 2 hidden, only the cells of row 1 remain.
            Assert.Equal(new[] { "$A$1", "$B$1", "$C$1" }, ((Range)excel.Application.Selection).Cast<Range>().Select(c => c.get_Address()));

            excel.ActiveSheet.Columns[2].Hidden = true;
            Manager.ShowAllCells();
            Assert.False((bool)excel.ActiveSheet.Rows[2].Hidden);
            Assert.False((bool)excel.ActiveSheet.Columns[2].Hidden);
        }

        [Fact]
        public void FormatsAndAlignmentApplyToTheSelection()
        {
            var excel = new ExcelFixture().With("A1:C1", new object[] { "Title" });

            Manager.FormatDate("dddd, mmmm dd, yyyy");
            Assert.Equal("dddd, mmmm dd, yyyy", excel["B1"].NumberFormat);

            Manager.CenterAcrossSelection();
            Assert.Equal((int)XlHAlign.xlHAlignCenterAcrossSelection, (int)excel["C1"].HorizontalAlignment);
        }

        [Fact]
        public void PasteExactFormulaAndVisibleCellsGoWhereTheUserPoints()
        {
            var excel = new ExcelFixture().With("A1:A3", new object[] { 1.0, 10.0, 100.0 }, new object[] { 2.0, 20.0, 200.0 }, new object[] { 3.0, 30.0, 300.0 });
            excel["D1"].Formula = "=A1+B1";
            excel["D1"].Select();
            excel.Application.InputBoxAnswers.Enqueue("E5");

            Manager.PasteExactFormula();
            // A normal paste from D1 to E5 would shift the references by one column and four rows,
            // to =B5+C5. Here the formula text is kept exactly.
            Assert.Equal("=A1+B1", excel["E5"].Formula);

            excel.ActiveSheet.Rows[2].Hidden = true;
            excel["A1:B3"].Select();
            excel.Application.InputBoxAnswers.Enqueue("G1");
            Manager.CopyPasteVisibleCells();
            // Hidden row 2 is skipped: rows 1 and 3 land in G1:H2 and row 3 of the target stays
            // empty.
            Assert.Equal(new object[] { 1.0, 10.0, 3.0, 30.0, null, null }, Values(excel["G1:H3"]));

            excel.ActiveSheet.Rows[2].Hidden = false;
            excel.ActiveSheet.Columns[2].Hidden = true;
            excel["A1:C2"].Select();
            excel.Application.InputBoxAnswers.Enqueue("J1");
            Manager.CopyPasteVisibleCells();
            // Hidden column B is skipped: columns A and C land in J and K, and column L stays
            // empty.
            Assert.Equal(new object[] { 1.0, 100.0, null, 2.0, 200.0, null }, Values(excel["J1:L2"]));

            // Cancelling the range prompt changes nothing.
            Manager.PasteExactFormula();
            // No answer is left in the queue here. SelectRange then returns null, and
            // PasteExactFormula writes nothing.
            Assert.Null(Manager.SelectRange("prompt", "title"));
        }

        private static object[] Values(Range range)
        {
            // HasFormula decides whether a cell is compared by its formula or by its value.
            return range.Cast<Range>().Select(c => (bool)c.HasFormula ? c.Formula : c.Value).ToArray();
        }
    }
}
