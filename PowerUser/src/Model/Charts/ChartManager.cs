/*
 * Base for charts drawn as groups of Office shapes. Each chart type supplies its shape names, how
 * to recognise each kind of shape, how to create and refresh, and how to read one series' look.
 * Reading a drawn chart starts in GetChartSettings, which calls Initialize to fill a settings
 * object from the group's shapes and alternative text, then asks GetSerieInfos about each series.
 * Initialize finds each chart type's private readers by name through reflection and falls back to
 * the shared title and border readers. The static text helpers both write shape labels and parse
 * them back, so their formats must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Core;
using PowerUser.Model.Helpers;
using PowerUser.Model.TaskPane;
using PowerUser.ViewModels.Charts;
using PuCommon.Model;
using PuCommon.Model.Helpers;

namespace PowerUser.Model.Charts
{
    /// <summary>
    /// What every chart of shapes shares: its names, its range name, the texts of its shapes, the
    /// settings read back from a drawn chart, and the selection of its parts for the context menus.
    /// </summary>
    public abstract class ChartManager
    {
        public const string SelectDataSourcePrompt = "Select the data source of the chart, with the series names in the first column and the category names in the first row.";
        /// <summary>
        /// Points added on every side of the selected shapes' bounding box in
        /// GetBackgroundShapeDimension.
        /// </summary>
        protected const float BACKGROUND_MARGIN = 10;
        /// <summary>
        /// Joins a name to its values on one line; GetName cuts the name back at the last
        /// occurrence of this separator.
        /// </summary>
        const string VALUE_SEPARATOR = ": ";
        /// <summary>
        /// Joins the value and the share, e.g. "North: 1,200 | 35%".
        /// </summary>
        const string PARTS_SEPARATOR = " | ";

        /// <summary>
        /// Ten colors that GetDefaultColor cycles through by index.
        /// </summary>
        static readonly PuColor[] DefaultColors =
        {
            new PuColor("#4472C4"), new PuColor("#ED7D31"), new PuColor("#A5A5A5"), new PuColor("#FFC000"), new PuColor("#5B9BD5"),
            new PuColor("#70AD47"), new PuColor("#264478"), new PuColor("#9E480E"), new PuColor("#636363"), new PuColor("#997300")
        };

        public abstract ChartType ChartType { get; }
        protected abstract TaskPaneEnum ChartTaskPaneEnum { get; }
        public abstract string ChartShapeName { get; }
        /// <summary>
        /// Name of the title shape: Initialize takes the chart's place from its position, and
        /// InitializeTitle reads the title from its text.
        /// </summary>
        public abstract string TotalChartShapeName { get; }

        /// <summary>
        /// The Is*Shape tests recognise a group item's kind by its shape name; they drive
        /// InitializeBorders, the TryInitialize* readers and the Select* menu actions.
        /// </summary>
        public abstract bool IsBorderShape(string shapeName);
        protected abstract bool IsDataShape(string shapeName);
        protected abstract bool IsDataLabelShape(string shapeName);
        protected abstract bool IsSerieShape(string shapeName);
        protected abstract bool IsCategoryShape(string shapeName);
        protected abstract bool IsLegendShape(string shapeName);

        public abstract void CreateChart();
        public abstract void RefreshCharts();
        /// <summary>
        /// Reads the look of the series at selectedIndex in chartSettings.Series; GetChartSettings
        /// skips a null result or a result without a name.
        /// </summary>
        public abstract PuSerieSettings GetSerieInfos(ChartSettings chartSettings, int selectedIndex);

        protected abstract void UnSelectShapes();
        /// <summary>
        /// The selected chart group; SelectGroupItems does nothing when this returns null.
        /// </summary>
        protected abstract OfficeShape GetFirstSelectedShape();
        protected abstract List<OfficeShape> GetShapesWithAlternativeText();
        protected abstract List<OfficeShape> GetSelectedShapes();

        /// <summary>
        /// The enum name, e.g. "Sankey", which gives "Sankey chart" as RangeSelectionTitle.
        /// </summary>
        public string ChartName => ChartType.ToString();
        public string BlankSerieName => "(blank)";
        public string RangeSelectionTitle => ChartName + " chart";

        /// <summary>
        /// A workbook name of its own for the chart's source range, so that a refresh finds the range
        /// however the sheet changed.
        /// </summary>
        protected string GetRangeName()
        {
            // The "N" format writes the Guid as 32 hex digits with no hyphens, so the name holds
            // only letters, digits and underscores, e.g. "POWER_USER_SANKEY_" followed by those
            // digits.
            return "POWER_USER_" + ChartType.ToString().ToUpperInvariant() + "_" + Guid.NewGuid().ToString("N");
        }

        protected string GetProgressMessage(ChartSettings chartSettings)
        {
            // The Creating flag chooses between the creating and the refreshing message.
            return (chartSettings.Creating ? "Creating the " : "Refreshing the ") + ChartName + " chart...";
        }

        protected PuColor GetDefaultColor(int index)
        {
            // Math.Abs keeps negative indexes inside the array, and the modulo wraps larger ones:
            // index 12 gives color 2, index -3 gives color 3.
            return DefaultColors[Math.Abs(index) % DefaultColors.Length];
        }

        protected void SetShapeBorder(ChartSettings chartSettings, OfficeShape shape)
        {
            // No borders wins over white and black; the early return leaves the line color
            // untouched because the line is hidden.
            if (chartSettings.ExcelChartIsNoneBordersChecked)
            {
                shape.LineVisible = MsoTriState.msoFalse;
                return;
            }
            shape.LineVisible = MsoTriState.msoTrue;
            // Any state other than white, including none of the three options being checked, draws
            // black.
            shape.LineForeColor = chartSettings.ExcelChartIsWhiteBordersChecked ? ColorHelper.WHITE_COLOR : ColorHelper.BLACK_COLOR;
        }

        /// <summary>
        /// The rectangle around the selected shapes, with a margin: the chart's white background.
        /// </summary>
        protected (float Left, float Top, float Width, float Height) GetBackgroundShapeDimension()
        {
            // At least one shape must be selected, because Min and Max throw on an empty sequence.
            var shapes = GetSelectedShapes();
            var left = shapes.Min(s => s.Left) - BACKGROUND_MARGIN;
            var top = shapes.Min(s => s.Top) - BACKGROUND_MARGIN;
            // Example: shapes spanning left 100 to right 300 give left 90 and width 300 + 10 - 90
            // = 220.
            var width = shapes.Max(s => s.Left + s.Width) + BACKGROUND_MARGIN - left;
            var height = shapes.Max(s => s.Top + s.Height) + BACKGROUND_MARGIN - top;
            return (left, top, width, height);
        }

        #region Settings read back from a drawn chart
        /// <summary>
        /// The settings of the chart drawn as the group shape: place, options, title, borders, number
        /// formats and series, read by the chart type's own Initialize* readers.
        /// </summary>
        public T Initialize<T>(OfficeShape shape) where T : ChartSettings, new()
        {
            // Every chart type draws its title (the total shape) at the chart's place.
            var totalShape = shape.GroupItems.FirstOrDefault(s => s.Name == TotalChartShapeName);
            // Without a title shape, the chart's place falls back to the group's own position.
            var chartSettings = new T { Shape = shape, Left = totalShape?.Left ?? shape.Left, Top = totalShape?.Top ?? shape.Top };
            // The range name comes from the JSON in the group's alternative text; the ?. operator
            // leaves it null when nothing deserializes.
            chartSettings.RangeAddress = shape.AlternativeText.Deserialize<ChartShapeGroup>()?.RangeName;
            // A chart type's own InitializeChart replaces the shared title and border reading
            // entirely; the shared one runs only when the chart type declares none.
            if (!InvokeReader("InitializeChart", chartSettings, shape))
                InitializeChart(chartSettings, shape);
            // The series and category readers run only if the chart type declares them; otherwise
            // Series and its siblings stay empty.
            InvokeReader("InitializeSeries", chartSettings, shape);
            InvokeReader("InitializeCategories", chartSettings, shape);
            return chartSettings;
        }

        /// <summary>
        /// The settings to draw the chart again with: those of Initialize, plus the look of each series.
        /// </summary>
        public T GetChartSettings<T>(OfficeShape shape) where T : ChartSettings, new()
        {
            var chartSettings = Initialize<T>(shape);
            for (var i = 0; i < chartSettings.Series.Count; i++)
            {
                var serieSettings = GetSerieInfos(chartSettings, i);
                // When two series share a name, the later one overwrites the earlier entry in
                // SeriesSettings.
                if (serieSettings?.Name != null)
                    chartSettings.SeriesSettings[serieSettings.Name] = serieSettings;
            }
            return chartSettings;
        }

        /// <summary>
        /// Each chart type reads its own shapes in private readers taking its own settings type.
        /// </summary>
        bool InvokeReader<T>(string name, T chartSettings, OfficeShape shape)
        {
            // The lookup is by string, so renaming a reader silently disables it. DeclaredOnly and
            // NonPublic restrict it to non-public methods declared on the runtime type itself.
            // Their parameters must be exactly the caller's settings type T and OfficeShape.
            var reader = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(T), typeof(OfficeShape) }, null);
            // Exceptions thrown inside the reader come back wrapped in a
            // TargetInvocationException.
            reader?.Invoke(this, new object[] { chartSettings, shape });
            return reader != null;
        }

        protected void InitializeChart(ChartSettings chartSettings, OfficeShape shape)
        {
            InitializeTitle(chartSettings, shape);
            InitializeBorders(chartSettings, shape);
        }

        protected void InitializeTitle(ChartSettings chartSettings, OfficeShape shape)
        {
            // The title is the total shape's text before its last ": ", so any value shown after
            // it is dropped.
            var totalShape = shape.GroupItems.FirstOrDefault(s => s.Name == TotalChartShapeName);
            if (totalShape != null)
                chartSettings.ExcelChartTitle = GetTotalName(totalShape);
        }

        /// <summary>
        /// The borders are those of the first shape that takes them: none, white, or black.
        /// </summary>
        protected void InitializeBorders(ChartSettings chartSettings, OfficeShape shape)
        {
            // Only the first group item whose name counts as a border shape decides the border
            // option.
            var borderShape = shape.GroupItems.FirstOrDefault(s => IsBorderShape(s.Name));
            if (borderShape == null)
                return;
            // Exactly one of the three flags ends up true; the white check compares hex colors,
            // and any other visible color counts as black.
            chartSettings.ExcelChartIsNoneBordersChecked = borderShape.LineVisible == MsoTriState.msoFalse;
            chartSettings.ExcelChartIsWhiteBordersChecked = !chartSettings.ExcelChartIsNoneBordersChecked && borderShape.LineForeColor.HexaColor == ColorHelper.WHITE_COLOR.HexaColor;
            chartSettings.ExcelChartIsBlackBordersChecked = !chartSettings.ExcelChartIsNoneBordersChecked && !chartSettings.ExcelChartIsWhiteBordersChecked;
        }

        /// <summary>
        /// A data label written with group separators means the option is on.
        /// </summary>
        protected void TryInitializeThousandsSeparator(ChartSettings chartSettings, OfficeShape shape)
        {
            // This only ever sets the option, never clears it. Example: in en-US, a label reading
            // "1,234" contains "," and turns the option on. A label written under another
            // culture's separator goes undetected.
            if (IsDataLabelShape(shape.Name) && shape.HasText() && shape.Text.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator))
                chartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked = true;
        }

        protected void TryInitializeChartValuesNumber(ChartSettings chartSettings, OfficeShape shape)
        {
            // Only the total shape carries the chart's value, so all other shapes are ignored
            // here.
            if (shape.Name != TotalChartShapeName)
                return;
            var serie = shape.AlternativeText.Deserialize<PuSerie>();
            // This overwrites the default of true. The option counts as on when the total's text
            // contains its value formatted with the separator and decimals already read, so it
            // must run after them. Example: value 1200, separator on, 0 decimals looks for "1,200"
            // in en-US.
            chartSettings.ExcelChartsTotalsChartValuesNumberIsChecked = serie != null && shape.HasText()
                && shape.Text.Contains(GetWeightValue(serie, chartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, chartSettings.ExcelChartsNumberFormatsDecimalsValues));
        }
        #endregion

        #region Selection of the chart's parts (context menus)
        public void SelectData() { SelectGroupItems(IsDataShape); }
        public void SelectDataLabels() { SelectGroupItems(IsDataLabelShape); }
        public void SelectCategories() { SelectGroupItems(IsCategoryShape); }
        public void SelectLegend() { SelectGroupItems(IsLegendShape); }
        public void SelectSeries() { SelectGroupItems(IsSerieShape); }

        /// <summary>
        /// Selects, inside the selected chart, the shapes of one kind.
        /// </summary>
        void SelectGroupItems(Func<string, bool> isKind)
        {
            var chartShape = GetFirstSelectedShape();
            if (chartShape == null)
                return;
            // Clearing first makes the menu action show only shapes of the chosen kind; when none
            // match, nothing stays selected.
            UnSelectShapes();
            var first = true;
            foreach (var shape in chartShape.GroupItems.Where(s => isKind(s.Name)))
            {
                // The flag is true for the first matching shape only and false for the rest.
                shape.Select(first);
                first = false;
            }
        }
        #endregion

        #region Texts of the chart's shapes
        public static string GetWeightValue(double value, bool thousandsSeparator, int decimals)
        {
            // "N" adds group separators and "F" does not: 1234.5 with 2 decimals gives "1,234.50"
            // or "1234.50" in en-US.
            return value.ToString((thousandsSeparator ? "N" : "F") + decimals, CultureInfo.CurrentCulture);
        }

        public static string GetWeightValue(PuSerie serie, bool thousandsSeparator, int decimals)
        {
            return GetWeightValue(serie.Value, thousandsSeparator, decimals);
        }

        public static string GetPercentageValue(double percentage, int decimals)
        {
            // The share is a fraction: 0.3456 with 1 decimal gives "34.6%".
            return (percentage * 100).ToString("F" + decimals, CultureInfo.CurrentCulture) + "%";
        }

        public static string GetPercentageValue(PuSerie serie, int decimals)
        {
            return GetPercentageValue(serie.Percentage, decimals);
        }

        /// <summary>
        /// The name, then the value and the share asked for: after ": " on one line, or on a second line.
        /// </summary>
        public static string GetMarketShapeText(PuSerie serie, bool isMultiline, bool valuesNumberIsChecked, int decimalsValues, bool percentageIsChecked, int decimalsPercentage, bool thousandsSeparator)
        {
            var parts = new List<string>();
            if (valuesNumberIsChecked)
                parts.Add(GetWeightValue(serie, thousandsSeparator, decimalsValues));
            if (percentageIsChecked)
                parts.Add(GetPercentageValue(serie, decimalsPercentage));
            // With neither option on, the text is just the name, so GetName returns it whole.
            if (parts.Count == 0)
                return serie.Name;
            // Example: "North", 1200, 0.35, both options on, 0 decimals, separator on gives
            // "North: 1,200 | 35%", or "North\n1,200 | 35%" when multiline.
            return serie.Name + (isMultiline ? "\n" : VALUE_SEPARATOR) + string.Join(PARTS_SEPARATOR, parts);
        }

        public static string GetSerieShapeText(PuSerie serie, bool valuesNumberIsChecked, int decimalsValues, bool percentageIsChecked, int decimalsPercentage, bool thousandsSeparator)
        {
            // Series shapes always put their values on the same line as the name.
            return GetMarketShapeText(serie, false, valuesNumberIsChecked, decimalsValues, percentageIsChecked, decimalsPercentage, thousandsSeparator);
        }

        public static string GetTotalShapeText(PuSerie serie, bool valuesNumberIsChecked, bool thousandsSeparator, int decimalsValues)
        {
            // A total never shows a percentage.
            return GetMarketShapeText(serie, false, valuesNumberIsChecked, decimalsValues, false, 0, thousandsSeparator);
        }

        /// <summary>
        /// A data label: the value on one line, the share on the next.
        /// </summary>
        public static string GetDataShapeText(double value, bool valuesNumberIsChecked, bool thousandsSeparator, int decimalsValues, double percentage, bool percentageIsChecked, int decimalsPercentage)
        {
            var lines = new List<string>();
            if (valuesNumberIsChecked)
                lines.Add(GetWeightValue(value, thousandsSeparator, decimalsValues));
            if (percentageIsChecked)
                lines.Add(GetPercentageValue(percentage, decimalsPercentage));
            // Example: 1200 and 0.35 give "1,200\n35.0%" with 0 and 1 decimals; with both options
            // off the label is an empty string.
            return string.Join("\n", lines);
        }

        static string GetName(OfficeShape shape, string separator)
        {
            var text = shape.Text ?? string.Empty;
            var index = text.LastIndexOf(separator, StringComparison.Ordinal);
            // Returns the text before the last separator, the whole text when there is none, and
            // "" when the text is null.
            return index < 0 ? text : text.Substring(0, index);
        }

        public static string GetSerieName(OfficeShape shape) { return GetName(shape, VALUE_SEPARATOR); }
        public static string GetTotalName(OfficeShape shape) { return GetName(shape, VALUE_SEPARATOR); }
        public static string GetMarketName(OfficeShape shape) { return GetName(shape, "\n"); }

        static IEnumerable<string> GetLines(string text)
        {
            // Splitting on all three break characters covers the line breaks Office text may use;
            // blank lines are dropped and each line is trimmed.
            return (text ?? string.Empty).Split(new[] { '\n', '\r', '\v' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim());
        }

        /// <summary>
        /// A line ending in "%" is read as the share, and any other line as the value.
        /// </summary>
        public static bool HasDataLabelValue(string text) { return GetLines(text).Any(l => !l.EndsWith("%")); }
        public static bool HasDataLabelPercentage(string text) { return GetLines(text).Any(l => l.EndsWith("%")); }

        public static double GetDataLabelValue(string text)
        {
            // If no value line exists or it fails to parse, TryParse leaves 0. NumberStyles.Any
            // accepts group separators, so "1,234" reads back as 1234 in en-US.
            double.TryParse(GetLines(text).FirstOrDefault(l => !l.EndsWith("%")), NumberStyles.Any, CultureInfo.CurrentCulture, out var value);
            return value;
        }

        public static double GetDataLabelPercentage(string text)
        {
            // This returns the displayed number, not the fraction: "35.0%" reads back as 35, while
            // GetPercentageValue was given 0.35.
            double.TryParse(GetLines(text).FirstOrDefault(l => l.EndsWith("%"))?.TrimEnd('%'), NumberStyles.Any, CultureInfo.CurrentCulture, out var value);
            return value;
        }
        #endregion
    }
}
