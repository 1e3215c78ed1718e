using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Helpers;
using Xunit;

namespace ZalbeVik.Tests.PuCommon
{
    public class SerializationTests
    {
        // Shaped as the chart group that 008 keeps in a chart's alternative text: the data range's
        // name, given at creation, and the version that made the chart.
        public class ChartGroup
        {
            public ChartGroup(string rangeName)
            {
                RangeName = rangeName;
            }

            public string RangeName { get; set; }

            public string Version { get; set; } = "1.6.469";
        }

        private static Shape NewShape()
        {
            Workbook workbook = new Application().Workbooks.Add();
            Worksheet sheet = workbook.ActiveSheet;
            return sheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 100, 50);
        }

        [Fact]
        public void ChartGroupRoundTripsThroughAShapesAlternativeText()
        {
            var shape = NewShape();

            shape.AlternativeText = new ChartGroup("POWER_USER_MEKKO_DATA_1").Serialize();
            var group = shape.AlternativeText.Deserialize<ChartGroup>();

            Assert.Equal("POWER_USER_MEKKO_DATA_1", group.RangeName);
            Assert.Equal("1.6.469", group.Version);
        }

        [Theory]
        [InlineData("")]
        [InlineData("Mekko chart")]
        public void TextOfAnOlderChartGivesNoGroup(string alternativeText)
        {
            var shape = NewShape();
            shape.AlternativeText = alternativeText;

            Assert.Null(shape.AlternativeText.Deserialize<ChartGroup>());
        }
    }
}
