using System.Linq;
using Microsoft.Office.Core;
using Xunit;
using ZalbeVik.Tests.Model008;
using ZalbeVik.ViewModels.Maps;

namespace ZalbeVik.Tests.Views008
{
    [Collection("Excel008")]
    public class MapsPaneTests
    {
        [Fact]
        public void PaneEditsTheSelectedMapsTitleAndColoursItsAreasByRange()
        {
            var excel = new ExcelFixture().With("A1", new object[] { "North", 10.0 }, new object[] { "South", 20.0 }, new object[] { "East", 15.0 });
            excel.Application.ActiveWorkbook.Names.Add("MapData", "=Sheet1!$A$1:$B$3");
            var shapes = excel.ActiveSheet.Shapes;
            var names = new[] { "North", "South", "East", "POWER_USER_DATA_MAP_TITLE" }.Select(name =>
            {
                var shape = shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 10, 10);
                shape.Name = name;
                return shape.Name;
            }).ToArray();
            var map = shapes.Range[names].Group();
            map.Name = "POWER_USER_DATA_MAP";
            map.AlternativeText = "{\"RangeName\":\"MapData\"}";
            map.GroupItems.Item("POWER_USER_DATA_MAP_TITLE").TextFrame2.TextRange.Text = "Sales";
            map.Select();

            var viewModel = new TaskPaneMapsViewModel();
            viewModel.Initialize();
            Assert.Equal("Sales", viewModel.Title);
            Assert.True(viewModel.IsGradientChecked);

            viewModel.Title = "Sales 2026";
            viewModel.IsRangesChecked = true;
            viewModel.IsGradientChecked = false;
            viewModel.RangesSettings[1].NewHexaColor = "#00FF00";

            Assert.Equal("Sales 2026", map.GroupItems.Item("POWER_USER_DATA_MAP_TITLE").TextFrame2.TextRange.Text);
            Assert.Equal(0xC47244, map.GroupItems.Item("South").Fill.ForeColor.RGB);
            Assert.Equal(0x00FF00, map.GroupItems.Item("North").Fill.ForeColor.RGB);
            Assert.Equal(0x00FF00, map.GroupItems.Item("East").Fill.ForeColor.RGB);

            var reopened = new TaskPaneMapsViewModel();
            reopened.Initialize();
            Assert.True(reopened.IsRangesChecked);
            Assert.Equal("#00FF00", reopened.RangesSettings[1].NewHexaColor);
        }
    }
}
