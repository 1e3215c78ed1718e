using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Charts.Mekko;
using PowerUser.Model.Charts.Sankey;
using PowerUser.Model.Charts.Tornado;
using PowerUser.Model.Charts.Waterfall;
using PowerUser.Model.TaskPane;
using PowerUser.ViewModels.Charts;
using PuCommon.Model.Helpers;
using Xunit;

namespace ZalbeVik.Tests.Charts
{
    public class ChartSettingsTests
    {
        /// <summary>
        /// A chart of shapes on a sheet of the Excel stand-in, named the way 008's chart managers name
        /// theirs; the selection is the stand-in's.
        /// </summary>
        class SheetChartManager : ChartManager
        {
            readonly Worksheet _sheet;
            readonly ChartType _chartType;

            public SheetChartManager(Worksheet sheet, ChartType chartType)
            {
                _sheet = sheet;
                _chartType = chartType;
            }

            string Prefix => "POWER_USER_" + _chartType.ToString().ToUpperInvariant() + "_CHART";
            public override ChartType ChartType => _chartType;
            protected override TaskPaneEnum ChartTaskPaneEnum => TaskPaneEnum.Mekko;
            public override string ChartShapeName => Prefix;
            public override string TotalChartShapeName => Prefix + "_TOTAL_SHAPE";
            public override bool IsBorderShape(string shapeName) => shapeName == Prefix + "_DATA_SHAPE";
            protected override bool IsDataShape(string shapeName) => shapeName == Prefix + "_DATA_SHAPE";
            protected override bool IsDataLabelShape(string shapeName) => shapeName == Prefix + "_DATA_LABELS_SHAPE";
            protected override bool IsSerieShape(string shapeName) => false;
            protected override bool IsCategoryShape(string shapeName) => false;
            protected override bool IsLegendShape(string shapeName) => false;
            public override void CreateChart() { }
            public override void RefreshCharts() { }
            public override PuSerieSettings GetSerieInfos(ChartSettings chartSettings, int selectedIndex) => null;
            protected override void UnSelectShapes() => _sheet.Range["A1"].Select();
            protected override List<OfficeShape> GetShapesWithAlternativeText() => null;

            protected override List<OfficeShape> GetSelectedShapes()
            {
                var selection = _sheet.Application.Selection as DrawingObjects;
                return selection == null ? new List<OfficeShape>() : selection.ShapeRange.Cast<Shape>().Select(s => (OfficeShape)new ExcelShape(s)).ToList();
            }

            protected override OfficeShape GetFirstSelectedShape() => GetSelectedShapes().FirstOrDefault();

            /// <summary>
            /// A chart type's own reader, private and taking its own settings type, as in MekkoManagerExcel.
            /// </summary>
            void InitializeChart(MekkoChartSettings settings, OfficeShape shape)
            {
                InitializeTitle(settings, shape);
                InitializeBorders(settings, shape);
                // Number formats first: the totals are recognised by the value written with them.
                foreach (var item in shape.GroupItems)
                {
                    TryInitializeThousandsSeparator(settings, item);
                    if (IsDataLabelShape(item.Name))
                        settings.ExcelChartsNumberFormatsDecimalsValues = GetDataLabelValue(item.Text).GetDecimalsCount();
                }
                foreach (var item in shape.GroupItems)
                    TryInitializeChartValuesNumber(settings, item);
            }

            /// <summary>
            /// Draws a chart as the managers do: a data shape, its label, the total, then the group
            /// that keeps the range name.
            /// </summary>
            public OfficeShape Draw(ChartSettings settings, string rangeName)
            {
                var data = new ExcelShape(_sheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, settings.Left, settings.Top + 15, 100, 80)) { Name = Prefix + "_DATA_SHAPE" };
                SetShapeBorder(settings, data);
                var label = new ExcelShape(_sheet.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, settings.Left, settings.Top + 15, 100, 80)) { Name = Prefix + "_DATA_LABELS_SHAPE" };
                label.Text = GetDataShapeText(1234.5, settings.ExcelChartsTotalsLabelsValuesNumberIsChecked, settings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, settings.ExcelChartsNumberFormatsDecimalsValues,
                    0.25, settings.ExcelChartsTotalsLabelsPercentageIsChecked, settings.ExcelChartsNumberFormatsDecimalsPercentage);
                var serie = new PuSerie(settings.ExcelChartTitle, 4321.5, 0);
                var total = new ExcelShape(_sheet.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, settings.Left, settings.Top, 100, 15)) { Name = TotalChartShapeName };
                total.AlternativeText = serie.Serialize();
                total.Text = GetTotalShapeText(serie, settings.ExcelChartsTotalsChartValuesNumberIsChecked, settings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, settings.ExcelChartsNumberFormatsDecimalsValues);
                var group = new ExcelShape(_sheet.Shapes.Range[new object[] { data.Name, label.Name, total.Name }].Group()) { Name = ChartShapeName };
                group.AlternativeText = new ChartShapeGroup(rangeName).Serialize();
                return group;
            }
        }

        static T ReadBack<T>(SheetChartManager manager, OfficeShape chart) where T : ChartSettings, new() => manager.GetChartSettings<T>(chart);

        [Theory]
        [InlineData(ChartType.Mekko, typeof(MekkoChartSettings))]
        [InlineData(ChartType.Sankey, typeof(SankeyChartSettings))]
        [InlineData(ChartType.Tornado, typeof(TornadoChartSettings))]
        [InlineData(ChartType.Waterfall, typeof(WaterfallChartSettings))]
        public void TheSettingsOfADrawnChartAreReadBackFromItsShapes(ChartType chartType, System.Type settingsType)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var sheet = (Worksheet)new Application().Workbooks.Add().ActiveSheet;
            var manager = new SheetChartManager(sheet, chartType);
            var drawn = new MekkoChartSettings
            {
                Left = 200, Top = 40, ExcelChartTitle = "Market 2026",
                ExcelChartIsWhiteBordersChecked = true,
                ExcelChartsNumberFormatsThousandsSeparatorIsChecked = true,
                ExcelChartsNumberFormatsDecimalsValues = 1,
                ExcelChartsTotalsChartValuesNumberIsChecked = true
            };
            var chart = manager.Draw(drawn, "POWER_USER_RANGE_1");

            ChartSettings read;
            switch (chartType)
            {
                case ChartType.Mekko: read = ReadBack<MekkoChartSettings>(manager, chart); break;
                case ChartType.Sankey: read = ReadBack<SankeyChartSettings>(manager, chart); break;
                case ChartType.Tornado: read = ReadBack<TornadoChartSettings>(manager, chart); break;
                default: read = ReadBack<WaterfallChartSettings>(manager, chart); break;
            }

            Assert.IsType(settingsType, read);
            Assert.Equal("POWER_USER_RANGE_1", read.RangeAddress);
            Assert.Equal("Market 2026", read.ExcelChartTitle);
            Assert.True(read.ExcelChartIsWhiteBordersChecked);
            Assert.False(read.ExcelChartIsBlackBordersChecked);
            Assert.False(read.ExcelChartIsNoneBordersChecked);
            Assert.Equal(drawn.Left, read.Left);
            Assert.Equal(drawn.Top, read.Top);
        }

        [Fact]
        public void TheChartTypesOwnReaderReadsTheNumberFormatsAndTotals()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var sheet = (Worksheet)new Application().Workbooks.Add().ActiveSheet;
            var manager = new SheetChartManager(sheet, ChartType.Mekko);
            var withTotals = manager.Draw(new MekkoChartSettings { ExcelChartTitle = "Sales", ExcelChartsNumberFormatsThousandsSeparatorIsChecked = true, ExcelChartsNumberFormatsDecimalsValues = 1 }, "POWER_USER_RANGE_2");
            var plain = new SheetChartManager((Worksheet)sheet.Application.Workbooks.Add().ActiveSheet, ChartType.Mekko).Draw(new MekkoChartSettings { ExcelChartTitle = "Plain", ExcelChartIsNoneBordersChecked = true, ExcelChartsTotalsChartValuesNumberIsChecked = false }, "POWER_USER_RANGE_3");

            var read = manager.GetChartSettings<MekkoChartSettings>(withTotals);
            Assert.True(read.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
            Assert.True(read.ExcelChartsTotalsChartValuesNumberIsChecked);
            Assert.True(read.ExcelChartIsBlackBordersChecked);

            read = manager.GetChartSettings<MekkoChartSettings>(plain);
            Assert.Equal("Plain", read.ExcelChartTitle);
            Assert.True(read.ExcelChartIsNoneBordersChecked);
            Assert.False(read.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
            Assert.False(read.ExcelChartsTotalsChartValuesNumberIsChecked);
        }

        [Fact]
        public void SelectDataSelectsOnlyTheDataShapesOfTheSelectedChart()
        {
            var sheet = (Worksheet)new Application().Workbooks.Add().ActiveSheet;
            var manager = new SheetChartManager(sheet, ChartType.Sankey);
            var chart = (ExcelShape)manager.Draw(new SankeyChartSettings { ExcelChartTitle = "Flows" }, "POWER_USER_RANGE_3");
            chart.Select();

            manager.SelectData();

            var selected = ((DrawingObjects)sheet.Application.Selection).ShapeRange.Cast<Shape>().ToList();
            Assert.Equal(new[] { "POWER_USER_SANKEY_CHART_DATA_SHAPE" }, selected.Select(s => s.Name));
        }

        [Fact]
        public void ShapeTextsGiveBackTheirNamesAndValues()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var serie = new PuSerie("North", 12500, 0.125);
            var sheet = (Worksheet)new Application().Workbooks.Add().ActiveSheet;
            var shape = new ExcelShape(sheet.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 0, 0, 50, 20));

            shape.Text = ChartManager.GetSerieShapeText(serie, true, 0, true, 1, true);
            Assert.Equal("North: 12,500 | 12.5%", shape.Text);
            Assert.Equal("North", ChartManager.GetSerieName(shape));

            shape.Text = ChartManager.GetMarketShapeText(serie, true, false, 0, true, 1, false);
            Assert.Equal("North\n12.5%", shape.Text);
            Assert.Equal("North", ChartManager.GetMarketName(shape));

            // Without totals a shape shows its name alone.
            Assert.Equal("North", ChartManager.GetSerieShapeText(serie, false, 0, false, 0, false));

            var label = ChartManager.GetDataShapeText(1234.56, true, false, 2, 0.3, true, 1);
            Assert.Equal(1234.56, ChartManager.GetDataLabelValue(label));
            Assert.Equal(30.0, ChartManager.GetDataLabelPercentage(label));
            Assert.True(ChartManager.HasDataLabelValue("1234.56") && !ChartManager.HasDataLabelPercentage("1234.56"));
            Assert.True(!ChartManager.HasDataLabelValue("30.0%") && ChartManager.HasDataLabelPercentage("30.0%"));
        }
    }
}
