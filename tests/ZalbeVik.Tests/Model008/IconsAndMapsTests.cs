using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Enums;
using PuCommon.Model.Helpers;
using Xunit;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Library.Icons;

namespace ZalbeVik.Tests.Model008
{
    [Collection("Excel008")]
    public class IconsAndMapsTests
    {
        [Fact]
        public void IconStyleGroupsTheIconOverItsBackgroundAndStyleOneTakesItAway()
        {
            var excel = new ExcelFixture();
            var icon = excel.ActiveSheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 40, 40, 20, 20);
            icon.Name = "POWER_USER_ICON";
            icon.Select();

            ShapeIconsManager.Instance.UpdateStyle(ShapeIconStyle.Style2);

            var group = Assert.Single(excel.ActiveSheet.Shapes.Cast<Shape>());
            Assert.Equal("POWER_USER_ICON_GROUP", group.Name);
            var background = group.GroupItems.Cast<Shape>().Single(s => s.Name == "POWER_USER_ICON_BACKGROUND");
            Assert.Equal((MsoAutoShapeType.msoShapeOval, 35f, 30f), (background.AutoShapeType, background.Left, background.Width));

            group.Select();
            ShapeIconsManager.Instance.UpdateStyle(ShapeIconStyle.Style1);
            Assert.Equal("POWER_USER_ICON", Assert.Single(excel.ActiveSheet.Shapes.Cast<Shape>()).Name);
        }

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
