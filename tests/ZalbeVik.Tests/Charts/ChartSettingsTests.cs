/*
 * Draws Mekko, Sankey, Tornado and Waterfall charts from a 3×3 range in an Excel fixture and
 * checks them. Each chart's settings are read back from its shapes, and the sizes of its named
 * parts keep the data's proportions. Draw calls the manager's private generic drawing method by
 * reflection. AssertReadBack compares every option of the drawn and read settings at once, and
 * AssertFollowsData compares sizes by ratio, so absolute scale does not matter. The shared
 * collection keeps these tests from running side by side on the same fixture.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Charts.Mekko;
using PowerUser.Model.Charts.Sankey;
using PowerUser.Model.Charts.Tornado;
using PowerUser.Model.Charts.Waterfall;
using PuCommon.Properties;
using Xunit;
using ZalbeVik.Model;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.CustomUI.ContextMenus;
using ZalbeVik.Model.CustomUI.Ribbon;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Mekko;
using ZalbeVik.Model.Sankey;
using ZalbeVik.Model.Tornado;
using ZalbeVik.Model.Waterfall;
using ZalbeVik.Tests.Model;

namespace ZalbeVik.Tests.Charts
{
    /// <summary>
    /// 008's chart managers draw a chart from a range and read its settings back from the shapes.
    /// ChartManagerExcel.CreateChart(settings, sheets, range) does not load under Mono (it opens the
    /// WPF task pane), so the tests do its two steps (name the range, address the data inside its
    /// header row and column) and call the manager's drawing method.
    /// </summary>
    [Collection("Excel008")]
    public class ChartSettingsTests
    {
        static OfficeShape Draw(ChartManagerExcel manager, ChartSettings settings, int lastRow = 3)
        {
            // Invariant culture keeps the decimal values and their number formats the same on any
            // machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Header row (North, South) and header column (Y1, Y2) surround four values, 1000.5 to
            // 4000.5.
            var excel = new ExcelFixture().With("A1:C3", new object[] { null, "North", "South" }, new object[] { "Y1", 1000.5, 2000.5 }, new object[] { "Y2", 3000.5, 4000.5 });
            var sheet = excel.ActiveSheet.Name;
            excel["A1:C3"].Name = "POWER_USER_RANGE";
            // Takes the single non-public overload whose first parameter is a PuAddress; Single
            // throws if none or several match.
            var draw = typeof(ChartManagerExcel).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Single(m => m.Name == "CreateChart" && m.GetParameters()[0].ParameterType == typeof(PuAddress));
            // The generic method is closed over the settings' runtime type; lastRow 2 leaves only
            // the first data row.
            var drawn = draw.MakeGenericMethod(settings.GetType()).Invoke(manager, new object[] { new PuAddress(settings.Left, settings.Top, sheet, "POWER_USER_RANGE", 2, lastRow, 2, 3), sheet, sheet, settings });
            Assert.True((bool)drawn);
            // The drawn group is found on the sheet by the manager's ChartShapeName.
            return new ExcelShape(excel.ActiveSheet.Shapes.Item(manager.ChartShapeName));
        }

        static Shape AssertReadBack<T>(ChartManagerExcel manager) where T : ChartSettings, new()
        {
            var settings = new T
            {
                Creating = true, Left = 200, Top = 20, ExcelChartTitle = "Sales 2026",
                ExcelChartIsWhiteBordersChecked = true,
                ExcelChartsNumberFormatsThousandsSeparatorIsChecked = true,
                ExcelChartsNumberFormatsDecimalsValues = 1,
                ExcelChartsTotalsSeriesPercentageIsChecked = false,
                ExcelChartsTotalsCategoryPercentageIsChecked = false, // a waterfall is drawn without it
                ExcelChartsTotalsLabelsPercentageIsChecked = true
            };
            var chart = Draw(manager, settings);
            var read = manager.GetChartSettings<T>(chart);

            Assert.Equal("POWER_USER_RANGE", read.RangeAddress);
            // An anonymous type's ToString lists all 16 property names with values, so one
            // comparison checks each option and a mismatch shows which.
            Assert.Equal(Options(settings).ToString(), Options(read).ToString());
            return ((ExcelShape)chart).Shape;
        }

        static Shape[] Parts(Shape chart, string name) => chart.GroupItems.Cast<Shape>().Where(s => s.Name == name).ToArray();

        /// <summary>
        /// The named parts' sizes keep the proportions of the data they stand for (the range's
        /// values 1000.5 to 4000.5, or its column totals).
        /// </summary>
        static void AssertFollowsData(Shape chart, string name, System.Func<Shape, float> size, params double[] data)
        {
            // Sizes and data are sorted and divided by their smallest, rounded to two places. The
            // values give 1, 2, 3, 4 (2000.5 / 1000.5 ≈ 1.9995 rounds to 2); a part that does not
            // scale fails.
            var sizes = Parts(chart, name).Select(size).OrderBy(x => x).ToList();
            var values = data.OrderBy(x => x).ToList();
            Assert.Equal(values.Select(v => System.Math.Round(v / values[0], 2)), sizes.Select(x => System.Math.Round(x / sizes[0], 2)));
        }

        static readonly double[] Values = { 1000.5, 2000.5, 3000.5, 4000.5 };

        static object Options(ChartSettings s) => new
        {
            s.Left, s.Top, s.ExcelChartTitle, s.ExcelChartIsBlackBordersChecked, s.ExcelChartIsWhiteBordersChecked, s.ExcelChartIsNoneBordersChecked,
            s.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, s.ExcelChartsNumberFormatsDecimalsValues, s.ExcelChartsNumberFormatsDecimalsPercentage,
            s.ExcelChartsTotalsChartValuesNumberIsChecked, s.ExcelChartsTotalsSeriesValuesNumberIsChecked, s.ExcelChartsTotalsSeriesPercentageIsChecked,
            s.ExcelChartsTotalsCategoryValuesNumberIsChecked, s.ExcelChartsTotalsCategoryPercentageIsChecked,
            s.ExcelChartsTotalsLabelsValuesNumberIsChecked, s.ExcelChartsTotalsLabelsPercentageIsChecked
        };

        [Fact]
        public void MekkoSettingsAreReadBackAndAColumnsWidthFollowsItsTotal()
        {
            var chart = AssertReadBack<MekkoChartSettings>(MekkoManagerExcel.Instance);
            // The two column totals are 1000.5 + 3000.5 = 4001 and 2000.5 + 4000.5 = 6001, a ratio
            // of 1.5 that the market shapes' widths must match.
            AssertFollowsData(chart, "POWER_USER_MEKKO_CHART_MARKET_SHAPE", s => s.Width, 4001, 6001);
        }

        [Fact]
        public void AMekkoOfOneDataRowIsDrawn()
        {
            var chart = Draw(MekkoManagerExcel.Instance, new MekkoChartSettings { ExcelChartTitle = "Sales" }, 2);
            // One data row still gives a market shape for each of the two columns.
            Assert.Equal(2, Parts(((ExcelShape)chart).Shape, "POWER_USER_MEKKO_CHART_MARKET_SHAPE").Length);
        }

        [Fact]
        public void SankeySettingsAreReadBackAndItsConnectorsJoinTheirNodes()
        {
            var chart = AssertReadBack<SankeyChartSettings>(SankeyManagerExcel.Instance);
            AssertFollowsData(chart, "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE", s => s.Height, Values);
            var connectors = Parts(chart, "POWER_USER_SANKEY_CHART_CONNECTOR_SHAPE");
            Assert.Equal(4, connectors.Length);
            Assert.All(connectors, c =>
            {
                var from = c.ConnectorFormat.BeginConnectedShape;
                var to = c.ConnectorFormat.EndConnectedShape;
                // A connector's start is the right edge, mid-height, of its begin shape; with
                // VerticalFlip its start is the bottom of its box instead of the top, and the next
                // line checks the end the same way.
                Assert.Equal((from.Left + from.Width, from.Top + from.Height / 2), (c.Left, c.VerticalFlip == MsoTriState.msoTrue ? c.Top + c.Height : c.Top));
                Assert.Equal((to.Left, to.Top + to.Height / 2), (c.Left + c.Width, c.VerticalFlip == MsoTriState.msoTrue ? c.Top : c.Top + c.Height));
            });
            Assert.Equal(190f, chart.Left); // the background's margin left of the chart, not a connector's 0,0
        }

        [Fact]
        public void TornadoSettingsAreReadBackAndABarsWidthFollowsItsValue()
        {
            var chart = AssertReadBack<TornadoChartSettings>(TornadoManagerExcel.Instance);
            AssertFollowsData(chart, "POWER_USER_TORNADO_CHART_DATA_SHAPE", s => s.Width, Values);
        }

        [Fact]
        public void WaterfallSettingsAreReadBackAndABarsHeightFollowsItsValue()
        {
            var chart = AssertReadBack<WaterfallChartSettings>(WaterfallManagerExcel.Instance);
            AssertFollowsData(chart, "POWER_USER_WATER_FALL_CHART_DATA_SHAPE", s => s.Height, Values);
        }

        /// <summary>
        /// The chart's context menu as Office asks the add-in's Ribbon about it.
        /// </summary>
        [Fact]
        public void TheChartsContextMenuShowsOverItAndSelectsItsDataShapes()
        {
            // Only the getters' side effects are wanted here; both run before the Ribbon answers
            // label and visibility calls.
            _ = new RibbonConstantsExcel().Dicts;
            _ = new ContextMenusConstantsExcel().Dicts;
            var ribbon = new Ribbon();
            var menu = new Control { Id = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU" };
            Draw(MekkoManagerExcel.Instance, new MekkoChartSettings { ExcelChartTitle = "Sales" });
            Assert.Equal(Translations.SELECT_MEKKO_SHAPES, ribbon.GetLabel(menu));
            Assert.True(ribbon.GetVisible(menu)); // the manager leaves the new chart selected

            // After SelectData the selection holds data shapes only, so the select menu is no
            // longer shown.
            MekkoManagerExcel.Instance.SelectData();

            var selected = ((DrawingObjects)ConstantsExcel.Instance.Application.Selection).ShapeRange.Cast<Shape>().Select(s => s.Name).Distinct();
            Assert.Equal(new[] { "POWER_USER_MEKKO_CHART_DATA_SHAPE" }, selected);
            Assert.False(ribbon.GetVisible(menu));
        }

        /// <summary>
        /// Context and Tag return null; the test sets only Id.
        /// </summary>
        private class Control : IRibbonControl
        {
            public string Id { get; set; }
            public object Context => null;
            public string Tag => null;
        }
    }
}
