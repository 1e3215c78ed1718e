using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Xunit;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Tests.Model008
{
    [Collection("Excel008")]
    public class MapHelperTests
    {
        [Fact]
        public void MapsAreColouredFromTheirDataAndTheirLegendCanBeSelected()
        {
            var excel = new ExcelFixture().With("A1", new object[] { "North", 10.0 }, new object[] { "South", 20.0 }, new object[] { "East", 15.0 });
            excel.Application.ActiveWorkbook.Names.Add("MapData", "=Sheet1!$A$1:$B$3");
            var shapes = excel.ActiveSheet.Shapes;
            var areas = new[] { "North", "South", "East", "POWER_USER_DATA_MAP_LEGEND" }.Select(name =>
            {
                var area = shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 10, 10);
                area.Name = name;
                return area.Name;
            }).ToArray();
            var map = shapes.Range[areas].Group();
            map.Name = "POWER_USER_DATA_MAP";
            Assert.False(MapHelper.Instance.HasMaps());

            map.AlternativeText = "{\"RangeName\":\"MapData\"}";
            map.Fill.ForeColor.RGB = 0x0000FF;
            MapHelper.Instance.RefreshMaps();

            Assert.Equal(0xFFFFFF, map.GroupItems.Item("North").Fill.ForeColor.RGB);
            Assert.Equal(0x0000FF, map.GroupItems.Item("South").Fill.ForeColor.RGB);
            Assert.Equal(0x8080FF, map.GroupItems.Item("East").Fill.ForeColor.RGB);

            map.Select();
            Assert.True(MapHelper.Instance.HasLegend());
            Assert.False(MapHelper.Instance.HasColorLegend());
            MapHelper.Instance.SelectLegend();
            Assert.Equal("POWER_USER_DATA_MAP_LEGEND", ((dynamic)excel.Application.Selection).ShapeRange.Name);
        }
    }
}
