/*
 * Carries a chart's settings between its task pane and the ChartManager subclasses.
 * ChartManager.Initialize fills it from a drawn chart's shapes, and GetChartSettings then adds
 * SeriesSettings. Each chart type has its own subclass, whose type selects that chart's private
 * readers.
 */
using System.Collections.Generic;
using PowerUser.ViewModels.Charts;

namespace PowerUser.Model.Charts
{
    /// <summary>
    /// What a chart is drawn with: its place, its series and the options of its task pane. A chart
    /// keeps none of it apart from its shapes: the settings are read back from them.
    /// </summary>
    public abstract class ChartSettings
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public OfficeShape Shape { get; set; }
        public string RangeAddress { get; set; }
        /// <summary>
        /// Chooses between the creating and the refreshing progress message.
        /// </summary>
        public bool Creating { get; set; }
        public bool ShouldRefreshPane { get; set; }

        public List<PuSerieViewModel> Series { get; set; } = new List<PuSerieViewModel>();
        /// <summary>
        /// Keyed by series name; when two series share a name, the later one wins.
        /// </summary>
        public Dictionary<string, PuSerieSettings> SeriesSettings { get; set; } = new Dictionary<string, PuSerieSettings>();
        public int CurrentSeriesIndex { get; set; }
        public string NewHexaColor { get; set; }
        public string NewHexaColor2 { get; set; }

        public string ExcelChartTitle { get; set; }
        public bool ExcelChartIsBlackBordersChecked { get; set; }
        public bool ExcelChartIsWhiteBordersChecked { get; set; }
        /// <summary>
        /// InitializeBorders leaves exactly one of the three flags true; SetShapeBorder tests None
        /// first, then White, and draws black otherwise.
        /// </summary>
        public bool ExcelChartIsNoneBordersChecked { get; set; }
        public float ExcelChartLegendLeftMargin { get; set; }
        public float ExcelChartLegendTopMargin { get; set; }

        public int ExcelChartsNumberFormatsDecimalsValues { get; set; }
        public int ExcelChartsNumberFormatsDecimalsPercentage { get; set; }
        public bool ExcelChartsNumberFormatsThousandsSeparatorIsChecked { get; set; }

        /// <summary>
        /// Starts true; TryInitializeChartValuesNumber overwrites it from the total shape's text.
        /// </summary>
        public bool ExcelChartsTotalsChartValuesNumberIsChecked { get; set; } = true;
        public bool ExcelChartsTotalsSeriesValuesNumberIsChecked { get; set; } = true;
        public bool ExcelChartsTotalsSeriesPercentageIsChecked { get; set; } = true;
        public bool ExcelChartsTotalsCategoryValuesNumberIsChecked { get; set; } = true;
        public bool ExcelChartsTotalsCategoryPercentageIsChecked { get; set; } = true;
        public bool ExcelChartsTotalsLabelsValuesNumberIsChecked { get; set; } = true;
        /// <summary>
        /// Unlike the other totals options, the label percentage starts off.
        /// </summary>
        public bool ExcelChartsTotalsLabelsPercentageIsChecked { get; set; }
    }
}
