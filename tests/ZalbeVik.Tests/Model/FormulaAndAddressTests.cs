/*
 * Checks three pieces of formula and address handling. FormulaHelper must build TEXTJOIN text in
 * the invariant form. WorkbookManager.CleanFormulas must strip references to the active sheet's
 * own name. PuRange must split an address into start column, start row and size.
 */
using Microsoft.Office.Interop.Excel;
using Xunit;
using ZalbeVik.Model;
using ZalbeVik.Model.Formula;

namespace ZalbeVik.Tests.Model
{
    [Collection("Excel008")]
    public class FormulaAndAddressTests
    {
        [Fact]
        public void FormulaHelperBuildsATextJoinInTheInvariantForm()
        {
            var formula = FormulaHelper.Instance.TextJoin(FormulaParamStr.Create(";"), true, FormulaParamAddress.Create("A1:A3"));

            Assert.Equal("=TEXTJOIN(\";\",TRUE,A1:A3)", formula);
        }

        [Fact]
        public void CleanFormulasDropsOnlyTheActiveSheetsOwnPrefix()
        {
            var excel = new ExcelFixture();
            excel.ActiveSheet.Name = "Sheet1";
            ((Worksheet)excel.Application.ActiveWorkbook.Worksheets.Add()).Name = "MySheet1";
            var sheet = (Worksheet)excel.Application.ActiveWorkbook.Worksheets["Sheet1"];
            sheet.Activate();
            sheet.Range["A1"].Formula = "=Sheet1!B1+MySheet1!B1";

            WorkbookManager.Instance.CleanFormulas();

            Assert.Equal("=B1+MySheet1!B1", sheet.Range["A1"].Formula);
        }

        [Fact]
        public void PuRangeSplitsAnAbsoluteAddressIntoStartAndSize()
        {
            var excel = new ExcelFixture();

            var block = new PuRange(excel["AB3:AD7"]);
            // Column AB is 26 + 2 = 28. AB to AD is 3 columns and rows 3 to 7 are 5 rows.
            Assert.Equal((28, 3, 3, 5, "AB3:AD7"), (block.StartColumn, block.StartRow, block.Columns, block.Rows, block.Address));

            var cell = PuRange.Create("C9");
            // A single-cell address gives a size of 1 by 1.
            Assert.Equal((3, 9, 1, 1), (cell.StartColumn, cell.StartRow, cell.Columns, cell.Rows));
        }
    }
}
