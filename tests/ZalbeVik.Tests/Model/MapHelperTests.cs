/*
 * Exercises MapHelper on a map built by AddMap. The map is a group named POWER_USER_DATA_MAP, with
 * area shapes named after the labels in the MapData name, plus one extra named part. The group's
 * alternative text links the map to its data range and, if wanted, to colour ranges. RefreshMaps
 * then recolours each area from its value, and the legend helpers find the extra part through the
 * selected map.
 */
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Maps;
using PuCommon.Model.Helpers;
using Xunit;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Tests.Model
{
    [Collection("Excel008")]
    public class MapHelperTests
    {
        [Fact]
        public void MapsAreColouredFromTheirDataAndTheirLegendCanBeSelected()
        {
            var map = AddMap(out var excel, "POWER_USER_DATA_MAP_LEGEND");
            // Before any alternative text is set, the group is not reported as a map.
            Assert.False(MapHelper.Instance.HasMaps());

            map.AlternativeText = "{\"RangeName\":\"MapData\"}";
            map.Fill.ForeColor.RGB = 0x0000FF;
            MapHelper.Instance.RefreshMaps();

            Assert.Equal(0xFFFFFF, map.GroupItems.Item("North").Fill.ForeColor.RGB);
            Assert.Equal(0x0000FF, map.GroupItems.Item("South").Fill.ForeColor.RGB);
            // The values run from 10 to 20. North (10) stays white and South (20) takes the full
            // map colour. East (15) lies halfway, so each channel sits halfway between white's
            // 0xFF and the map colour's, giving 0x8080FF.
            Assert.Equal(0x8080FF, map.GroupItems.Item("East").Fill.ForeColor.RGB);

            map.Select();
            Assert.True(MapHelper.Instance.HasLegend());
            // The extra part is named as the data legend, so only HasLegend finds it.
            Assert.False(MapHelper.Instance.HasColorLegend());
            MapHelper.Instance.SelectLegend();
            Assert.Equal("POWER_USER_DATA_MAP_LEGEND", ((dynamic)excel.Application.Selection).ShapeRange.Name);
        }

        [Fact]
        public void ARefreshKeepsTheRangesThatThePaneSavedWithTheMap()
        {
            var map = AddMap(out var excel, "POWER_USER_DATA_MAP_LEGEND");
            map.Fill.ForeColor.RGB = 0x00FF00;
            map.AlternativeText = new MapsGroup
            {
                RangeName = "MapData",
                IsRangesColor = true,
                RangesSettings = { new RangeSettings { ComparisonValue = 20, RangeColorHexa = "#FF0000" }, new RangeSettings { ComparisonValue = 12, RangeColorHexa = "#FFC000" } }
            }.Serialize();

            // B1 holds North's value, and 25 makes it the largest of the three.
            excel["B1"].Value = 25.0;
            MapHelper.Instance.RefreshMaps();

            // North (25) and South (20) reach the 20 threshold, so the comparison includes
            // equality, and both take #FF0000. East (15) only reaches 12 and takes #FFC000. The
            // expected integers are in Excel's red-in-low-byte order, and the map's own green is
            // not used.
            Assert.Equal(0x0000FF, map.GroupItems.Item("North").Fill.ForeColor.RGB);
            Assert.Equal(0x0000FF, map.GroupItems.Item("South").Fill.ForeColor.RGB);
            Assert.Equal(0x00C0FF, map.GroupItems.Item("East").Fill.ForeColor.RGB);
        }

        /// <summary>
        /// A data map over MapData (North 10, South 20, East 15) with one named part beside its areas.
        /// </summary>
        internal static Shape AddMap(out ExcelFixture excel, string part)
        {
            excel = new ExcelFixture().With("A1", new object[] { "North", 10.0 }, new object[] { "South", 20.0 }, new object[] { "East", 15.0 });
            excel.Application.ActiveWorkbook.Names.Add("MapData", "=Sheet1!$A$1:$B$3");
            var shapes = excel.ActiveSheet.Shapes;
            // Each area is renamed after creation, and the name Excel then reports is collected.
            // Shapes.Range below is addressed by those names.
            var areas = new[] { "North", "South", "East", part }.Select(name =>
            {
                var area = shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 10, 10);
                area.Name = name;
                return area.Name;
            }).ToArray();
            var map = shapes.Range[areas].Group();
            map.Name = "POWER_USER_DATA_MAP";
            return map;
        }
    }
}
