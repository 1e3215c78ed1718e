using Microsoft.Office.Interop.Excel;
using Xunit;
using ZalbeVik.Model;
using ZalbeVik.Model.Formula;

namespace ZalbeVik.Tests.Model008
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
        public void PuRangeSplitsAnAbsoluteAddressIntoStartAndSize()
        {
            var excel = new ExcelFixture();

            var block = new PuRange(excel["AB3:AD7"]);
            Assert.Equal((28, 3, 3, 5, "AB3:AD7"), (block.StartColumn, block.StartRow, block.Columns, block.Rows, block.Address));

            var cell = PuRange.Create("C9");
            Assert.Equal((3, 9, 1, 1), (cell.StartColumn, cell.StartRow, cell.Columns, cell.Rows));
        }

        [Fact]
        public void PuAddressListsItsCellsRowByRowWithTheirValues()
        {
            var excel = new ExcelFixture().With("A1", new object[] { "Market", "North", "South" }, new object[] { "A", 10.0, 30.0 }, new object[] { "B", 20.0, "n/a" });

            var address = new PuAddress(0, 0, excel.ActiveSheet.Name, "Data", 2, 3, 2, 3);

            Assert.Equal("'Sheet1'!B2:C3", address.AddressExcel);
            Assert.Equal(4, address.Cells.Count);
            Assert.Equal((3, 2), (address.Cells[1].ColumnIndex, address.Cells[1].RowIndex));
            Assert.Equal(20.0, address.GetCell(2, 3).Value);
            Assert.False(address.GetCell(3, 3).HasDoubleValue);
        }
    }
}
