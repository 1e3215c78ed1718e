/*
 * Builds a tornado chart in Excel out of drawn shapes: the two series' bars run left and right
 * from a central column of category labels, with a header above each side, a total text box on top
 * and a white background. CreateChart() asks the user for a range, and the protected CreateChart
 * checks it, draws every shape, groups all shapes left selected, and stores the source range name
 * in the group's alternative text. RefreshCharts finds existing chart groups, recovers their range
 * and settings, rebuilds each one, and deletes the old group only when the rebuild succeeds. The
 * Initialize methods and GetSerieInfos read settings back from the grouped shapes' names, texts
 * and serialized alternative texts. The side widths and chart height are static fields set during
 * creation and read afterwards, so the order of the creation steps matters.
 */
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Charts.Tornado;
using PowerUser.Model.Excel;
using PowerUser.Model.Office;
using PowerUser.Model.TaskPane;
using PowerUser.ViewModels;
using PowerUser.ViewModels.Charts;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.Enums;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using PuCommon.Model.Interfaces;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using System.Collections.Generic;
using System.Linq;

namespace ZalbeVik.Model.Tornado
{
    #region SINGLETON

    /// <summary>
    /// Single shared instance, reached only through Instance. The private constructor blocks
    /// creation from outside the class.
    /// </summary>
    internal class TornadoManagerExcel : ChartManagerExcel
    {
        /// <summary>
        /// volatile, so a thread that reads a non-null value outside the lock sees a fully
        /// constructed instance.
        /// </summary>
        private static volatile TornadoManagerExcel _instance;

        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object Lock = new object();

        private TornadoManagerExcel() { }

        public static TornadoManagerExcel Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new TornadoManagerExcel();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region CONSTANTS

        /// <summary>
        /// Horizontal layout runs left label (80), left bar area (up to MAX_LEFT_WIDTH), margin,
        /// category column (CATEGORY_WIDTH), margin, right bar area (up to MAX_RIGHT_WIDTH), right
        /// label (80). Rows are SHAPE_HEIGHT tall and placed 40 apart.
        /// </summary>
        private const float DATA_SHAPE_ETIQUETTE_WIDTH = 80f;

        private const float CATEGORY_MARGIN = 10f;

        private const float CATEGORY_WIDTH = 100f;

        /// <summary>
        /// Width of the longer side's bar area. The shorter side is scaled down from this in
        /// CreateShapes.
        /// </summary>
        private const float MAX_LEFT_WIDTH = 200f;

        private const float MAX_RIGHT_WIDTH = 200f;

        private const float SERIE_SHAPE_WIDTH = 200f;

        private const float SHAPE_HEIGHT = 20f;

        private const float VERTICAL_MARGIN = 20f;

        /// <summary>
        /// Upper bound for the decimal counts that InitializeNumberFormats reads back from existing
        /// label texts.
        /// </summary>
        private const int MAX_DECIMALS = 9;

        #endregion

        public static string TaskPaneTitle = Translations.TORNADO_CHART;

        /// <summary>
        /// Set by CreateShapes to the scaled width of each side. They are static, so the last chart
        /// drawn decides them, and ChartWidth reads them later.
        /// </summary>
        private static float LeftWidth = 0f;

        private static float RightWidth = 0f;

        /// <summary>
        /// Set in the protected CreateChart to 40 per category before any shape is drawn.
        /// </summary>
        private static float MAX_CHART_HEIGHT = 0f;

        #region ChartManagerExcel overrides

        public override ChartType ChartType => ChartType.Tornado;


        protected override TaskPaneEnum ChartTaskPaneEnum => TaskPaneEnum.Tornado;

        public override string ChartShapeName => "POWER_USER_TORNADO_CHART";

        public override string TotalChartShapeName => "POWER_USER_TORNADO_CHART_TOTAL_SHAPE";


        #region Is??Shape

        /// <summary>
        /// Only the bar shapes count as border shapes, so border settings affect bars and not
        /// labels.
        /// </summary>
        public override bool IsBorderShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_TORNADO_CHART_DATA_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        protected override bool IsDataShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_TORNADO_CHART_DATA_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        protected override bool IsDataLabelShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        protected override bool IsSerieShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_TORNADO_CHART_SERIE_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        protected override bool IsCategoryShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_TORNADO_CHART_CATEGORY_LABEL_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// No legend is drawn for this chart. The serie header shapes take its place.
        /// </summary>
        protected override bool IsLegendShape(string shapeName)
        {
            return false;
        }

        #endregion

        #endregion

        /// <summary>
        /// Full horizontal span. For example, LeftWidth 100 and RightWidth 200 give 80 + 100 + 10 +
        /// 100 + 10 + 200 + 80 = 580. CreateTotalShape uses this as the width of the title box, so
        /// it is only right after CreateShapes has set both widths.
        /// </summary>
        private static float ChartWidth => DATA_SHAPE_ETIQUETTE_WIDTH + LeftWidth + CATEGORY_MARGIN + CATEGORY_WIDTH + CATEGORY_MARGIN + RightWidth + DATA_SHAPE_ETIQUETTE_WIDTH;
        /// <summary>
        /// 55 plus 40 per category. For example, 5 categories give 55 + 200 = 255.
        /// </summary>
        private static float ChartHeight => 55f + MAX_CHART_HEIGHT;

        #region RefreshCharts

        /// <summary>
        /// Rebuilds every tornado chart that GetShapesWithAlternativeText finds for ChartShapeName.
        /// The active sheet name is captured first because rebuilding activates each chart's sheet,
        /// and the finally block switches back to it.
        /// </summary>
        public override void RefreshCharts()
        {
            var sheetName = ConstantsExcel.Instance.ActiveSheet.Name;
            try
            {
                // The selected shape's Id is remembered so that only the chart that was selected
                // when the refresh started gets its task pane refreshed. 0 means nothing was
                // selected.
                var selectedShape = WorksheetManager.Instance.GetFirstSelectedExcelShape();
                var selectedShapeId = 0;
                if (selectedShape != null) { selectedShapeId = selectedShape.Id; }

                // Screen updating stays off while shapes are deleted and redrawn. The finally
                // block turns it back on even if a rebuild throws.
                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                var chartShapes = WorkbookManager.Instance.GetShapesWithAlternativeText(ChartShapeName);

                // Goes through the found charts from last to first.
                for (var i = chartShapes.Count - 1; i >= 0; i--)
                {
                    var chartShape = chartShapes[i];
                    // Clears the selection before each rebuild, because the new group is formed
                    // from whatever shapes are selected.
                    WorksheetManager.Instance.UnSelectShapes();

                    // Recovers the source range from the ChartShapeGroup that the protected
                    // CreateChart serialized into the group's alternative text. Charts whose range
                    // can't be resolved are skipped and left untouched.
                    var chartRange = GetHistoricalRange<ChartShapeGroup>(chartShape, out var dataSheetName);
                    if (chartRange == null) continue;

                    var tornadoChartSettings = GetChartSettings<TornadoChartSettings>(chartShape);
                    tornadoChartSettings.ShouldRefreshPane = chartShape.Id == selectedShapeId;
                    var resultChartSheetName = (chartShape.Parent as Worksheet)?.Name;
                    // The rebuilt chart goes on the sheet where the old group sits, with data read
                    // from the recovered data sheet, through the inherited CreateChart overload.
                    var isChartCreated = CreateChart(tornadoChartSettings, dataSheetName, resultChartSheetName, chartRange);

                    // The old group is deleted only after a successful rebuild, so a failed
                    // rebuild (invalid area, not exactly two series) leaves the existing chart in
                    // place.
                    if (!isChartCreated) continue;
                    chartShape.Delete();
                }
            }
            finally
            {
                ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[sheetName].Activate();
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Builds one view model per serie header shape in the group, taking its data from the
        /// header's serialized PuSerie and its name from ChartManager.GetSerieName. Fill and label
        /// colours come from the first bar and label shapes whose series Id matches.
        /// </summary>
        private void InitializeSeries(TornadoChartSettings tornadoChartSettings, OfficeShape shape)
        {
            var seriesVm = new List<PuSerieViewModel>();
            foreach (OfficeShape groupShape in shape.GroupItems)
            {
                switch (groupShape.Name)
                {
                    case "POWER_USER_TORNADO_CHART_SERIE_SHAPE":
                        var alternativeTextSerie = groupShape.AlternativeText;
                        var serieVm = new PuSerieViewModel {Serie = alternativeTextSerie.Deserialize<PuSerie>()};
                        serieVm.Serie.Name = ChartManager.GetSerieName(groupShape);
                        serieVm.FillColor = GetSerieFillColor(shape, serieVm);
                        serieVm.LabelColor = GetSerieLabelColor(shape, serieVm);
                        seriesVm.Add(serieVm);
                        break;
                }
            }
            // With at least one series, the editor starts on the first series and shows its
            // colours. With none, Series becomes an empty list and the current index and colours
            // keep their previous values.
            if (seriesVm.Count > 0)
            {
                tornadoChartSettings.CurrentSeriesIndex = 0;
                tornadoChartSettings.NewHexaColor = seriesVm[0].FillColor.PuColor.HexaColor;
                tornadoChartSettings.NewHexaColor2 = seriesVm[0].LabelColor.PuColor.HexaColor;
            }

            tornadoChartSettings.Series = seriesVm;
        }

        /// <summary>
        /// Scans the group's bar shapes and returns the fill of the first one whose stored Serie1
        /// Id equals the series Id. Each category has its own bar per series, so the first matching
        /// bar decides the colour.
        /// </summary>
        private static PuColorViewModel GetSerieFillColor(OfficeShape shape, PuSerieViewModel serieVm)
        {
            foreach (OfficeShape groupShape in shape.GroupItems)
            {
                switch (groupShape.Name)
                {
                    case "POWER_USER_TORNADO_CHART_DATA_SHAPE":
                        var alternativeTextSerie = groupShape.AlternativeText;
                        var currentSerieVm = new PuSerieViewModel { Serie = alternativeTextSerie.Deserialize<PuSeries>().Serie1 };
                        if (serieVm.Serie.Id == currentSerieVm.Serie.Id)
                        {
                            return new PuColorViewModel(groupShape.FillForeColor);
                        }
                        break;
                }
            }
            // No bar matched the series, so white is returned.
            return new PuColorViewModel(ColorHelper.WHITE_COLOR);
        }

        /// <summary>
        /// Same matching as GetSerieFillColor, but over data label shapes, returning the font
        /// colour. It falls back to black when none match.
        /// </summary>
        private static PuColorViewModel GetSerieLabelColor(OfficeShape shape, PuSerieViewModel serieVm)
        {
            foreach (OfficeShape groupShape in shape.GroupItems)
            {
                switch (groupShape.Name)
                {
                    case "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE":
                        var alternativeTextSerie = groupShape.AlternativeText;
                        var currentSerieVm = new PuSerieViewModel { Serie = alternativeTextSerie.Deserialize<PuSeries>().Serie1 };
                        if (serieVm.Serie.Id == currentSerieVm.Serie.Id)
                        {
                            return new PuColorViewModel(groupShape.FontFillForeColor);
                        }
                        break;
                }
            }
            return new PuColorViewModel(ColorHelper.BLACK_COLOR);
        }

        /// <summary>
        /// InitializeNumberFormats runs before InitializeTotals because the totals check formats
        /// values with the decimal counts and separator setting that the number formats step reads
        /// back.
        /// </summary>
        private void InitializeChart(TornadoChartSettings tornadoChartSettings, OfficeShape shape)
        {
            InitializeTitle(tornadoChartSettings, shape);
            InitializeBorders(tornadoChartSettings, shape);
            InitializeNumberFormats(tornadoChartSettings, shape);
            InitializeTotals(tornadoChartSettings, shape);
        }

        /// <summary>
        /// Works out the decimal settings from the labels already drawn. Each data label's value
        /// and percentage decimals can raise the current setting but never lower it, capped at
        /// MAX_DECIMALS. For example, labels with 1 and 3 decimals raise a setting of 0 to 3, and a
        /// label with 12 decimals gives 9.
        /// </summary>
        private void InitializeNumberFormats(TornadoChartSettings tornadoChartSettings, OfficeShape shape)
        {
            foreach (OfficeShape groupShape in shape.GroupItems)
            {
                // Called for every group shape, whatever its name, before the name switch.
                TryInitializeThousandsSeparator(tornadoChartSettings, groupShape);
                switch (groupShape.Name)
                {
                    case "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE":
                        var text = groupShape.Text;
                        var labelDataValue = ChartManager.GetDataLabelValue(text);
                        var labelDataPercentage = ChartManager.GetDataLabelPercentage(text);
                        var labelDataValueDecimals = labelDataValue.GetDecimalsCount();
                        var labelDataPercentageDecimals = labelDataPercentage.GetDecimalsCount();

                        if (labelDataValueDecimals > tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues)
                        {
                            if (labelDataValueDecimals <= MAX_DECIMALS)
                            {
                                tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues = labelDataValueDecimals;
                            }
                            else
                            {
                                tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues = MAX_DECIMALS;
                            }
                        }

                        if (labelDataPercentageDecimals > tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage)
                        {
                            if (labelDataPercentageDecimals <= MAX_DECIMALS)
                            {
                                tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = labelDataPercentageDecimals;
                            }
                            else
                            {
                                tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = MAX_DECIMALS;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Decides which totals checkboxes were on by checking whether each shape's text contains
        /// the value formatted with the current number settings. Each matching shape overwrites the
        /// same flags, so the last shape of each kind examined sets them.
        /// </summary>
        private void InitializeTotals(TornadoChartSettings tornadoChartSettings, OfficeShape shape)
        {
            foreach (OfficeShape groupShape in shape.GroupItems)
            {
                var alternativeText = groupShape.AlternativeText;
                var text = groupShape.Text;
                // Called for every group shape before the name switch, as in
                // InitializeNumberFormats.
                TryInitializeChartValuesNumber(tornadoChartSettings, groupShape);
                switch (groupShape.Name)
                {
                    case "POWER_USER_TORNADO_CHART_SERIE_SHAPE":
                        // A header showing only the series name has no ":", which is read as both
                        // series totals being switched off. The loop then moves on to the next
                        // shape.
                        if (!text.Contains(":"))
                        {
                            tornadoChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = false;
                            tornadoChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = false;
                            continue;
                        }
                        // The header's alternative text holds the serialized PuSerie written in
                        // CreateShapes. Its weight and percentage are formatted the same way and
                        // searched for in the visible text.
                        var ser = alternativeText.Deserialize<PuSerie>();
                        var serieValue = ChartManager.GetWeightValue(ser, tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues);
                        tornadoChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = text.Contains(serieValue);
                        var seriePercentageValue = ChartManager.GetPercentageValue(ser, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                        tornadoChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = text.Contains(seriePercentageValue);
                        break;
                    case "POWER_USER_TORNADO_CHART_CATEGORY_LABEL_SHAPE":
                        // Without a second line, the category label shows no totals, so both
                        // category flags are cleared.
                        if (!text.Contains("\n"))
                        {
                            tornadoChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked = false;
                            tornadoChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked = false;
                            continue;
                        }
                        var pieSerie = alternativeText.Deserialize<PuSerie>();
                        var pieSerieValue = ChartManager.GetWeightValue(pieSerie, tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues);
                        tornadoChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked = text.Contains(pieSerieValue);

                        var pieSeriePercentageValue = ChartManager.GetPercentageValue(pieSerie, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                        tornadoChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked = text.Contains(pieSeriePercentageValue);
                        break;
                    case "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE":
                        // Data label flags come from parsing the label text itself rather than
                        // from a stored value.
                        tornadoChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked = ChartManager.HasDataLabelValue(text);
                        tornadoChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked = ChartManager.HasDataLabelPercentage(text);
                        break;
                }
            }
        }
        #endregion

        #region CreateChart

        /// <summary>
        /// Entry point for a new chart. A cancelled range prompt (null) ends it without changes.
        /// </summary>
        public override void CreateChart()
        {
            var puAddressDatas = SelectRange(ChartManager.SelectDataSourcePrompt, RangeSelectionTitle);
            if (puAddressDatas == null) return;

            // The chart is placed 40 to the right of the selected range and VERTICAL_MARGIN below
            // its top. For example, a range at Left 100 with Width 150 puts the chart at Left 290.
            var tornadoChartSettings = new TornadoChartSettings
            {
                Creating = true,
                ShouldRefreshPane = true,
                Left = (float)puAddressDatas.Left + (float)puAddressDatas.Width + 40,
                Top = (float)puAddressDatas.Top + VERTICAL_MARGIN
            };

            var dataSheetName = ConstantsExcel.Instance.ActiveSheet.Name;

            // A new chart is drawn on the same sheet that holds its data.
            CreateChart(tornadoChartSettings
                , dataSheetName
                , dataSheetName
                , puAddressDatas);
        }

        /// <summary>
        /// Draws one chart from a range. It returns false when the settings are not
        /// TornadoChartSettings, a sheet name doesn't resolve, the area is invalid, or there are
        /// not exactly two series. The caller uses that result to decide whether the old chart may
        /// be deleted.
        /// </summary>
        protected override bool CreateChart<T>(PuAddress puAddressDatas, string dataSheetName, string chartSheetName, T excelChartSettings)
        {
            try
            {
                var tornadoChartSettings = excelChartSettings as TornadoChartSettings;
                if (tornadoChartSettings == null)
                {
                    LogHelper.Warning("An error occurred while creating the " + ChartName + " chart");
                    return false;
                }

                // Clears the selection so that, at grouping time, only the shapes drawn below are
                // selected.
                WorksheetManager.Instance.UnSelectShapes();

                var chartWorksheet = ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[chartSheetName] as Worksheet;
                if (chartWorksheet == null) { return false; }
                var dataWorksheet = ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[dataSheetName] as Worksheet;
                if (dataWorksheet == null) { return false; }

                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                // Recalculates the workbook so the cell values read for the bars are current.
                ConstantsExcel.Instance.Application.Calculate();

                if (!IsDataAreaValid(puAddressDatas))
                {
                    NotificationManager.AddNotification(new LeftPositionNotification(PuCommon.Properties.Translations.NOTIFICATION_TEXT_THE_DATA_AREA_IS_NOT_VALID
                        , PuCommon.Properties.Translations.NOTIFICATION_TITLE_THE_DATA_AREA_IS_NOT_VALID));
                    return false;
                }

                var marketSeries = new List<PuSerie>();
                // FillSeries collects the series into marketSeries and FillCategories collects the
                // categories.
                FillSeries(dataSheetName, puAddressDatas, marketSeries, false);

                var categories = new List<PuSerie>();
                FillCategories(dataSheetName, puAddressDatas, categories, false);

                // The chart has exactly two sides, so any other series count is refused with a
                // notification.
                if (marketSeries.Count != 2)
                {
                    NotificationManager.AddNotification(new LeftPositionNotification(PuCommon.Properties.Translations.NOTIFICATION_TEXT_A_TORNADO_CHART_REQUIRES_3_COLUMNS_COLON_1_FOR_THE_CATEGORIES_NAMES_AND_2_FOR_THE_SERIES_TO_COMPARE
                        , PuCommon.Properties.Translations.NOTIFICATION_TITLE_A_TORNADO_CHART_REQUIRES_3_COLUMNS_COLON_1_FOR_THE_CATEGORIES_NAMES_AND_2_FOR_THE_SERIES_TO_COMPARE));
                    return false;
                }

                // Chart height grows 40 per category row. For example, 6 categories give 240.
                MAX_CHART_HEIGHT = categories.Count * 40;

                // CreateShapes must run before CreateTotalShape because it sets LeftWidth and
                // RightWidth, which ChartWidth uses. Note the argument order: the two series go
                // into the parameter companySeries and the categories into the parameter
                // marketSeries.
                CreateShapes(tornadoChartSettings, chartWorksheet, dataSheetName, puAddressDatas, marketSeries, categories);
                CreateTotalShape(tornadoChartSettings, chartWorksheet, puAddressDatas);
                CreateBackgroundShape(chartWorksheet);
                // Activates the chart sheet before its selection is read for grouping.
                chartWorksheet.Activate();

                // Every shape drawn above called Select(false), adding itself to the selection.
                // Grouping the current selection therefore groups exactly the new chart's shapes.
                var tornadoShape = WorksheetManager.Instance.GroupShapes(WorksheetManager.Instance.GetSelectedShapes());
                tornadoShape.Name = ChartShapeName;
                var chartShapeGroup = new ChartShapeGroup(puAddressDatas.RangeName);
                // RefreshCharts reads this serialized range name back through GetHistoricalRange
                // to rebuild the chart.
                tornadoShape.AlternativeText = chartShapeGroup.Serialize();
                // Walks the group from its last item to its first and sends the background
                // rectangle to the back, so it sits behind the bars and labels even though it was
                // drawn last.
                for (var groupIndex = tornadoShape.GroupItems.Count; groupIndex >= 1; groupIndex--)
                {
                    var groupShape = tornadoShape.GroupItems[groupIndex - 1];
                    switch (groupShape.Name)
                    {
                        case "POWER_USER_TORNADO_CHART_BACKGROUND_SHAPE":
                            groupShape.ZOrder(MsoZOrderCmd.msoSendToBack);
                            break;
                    }
                }
                tornadoShape.Select();

                // The creation hint is shown only for new charts, not for charts rebuilt by
                // RefreshCharts.
                if (tornadoChartSettings.Creating)
                {
                    NotificationManager.AddNotification(new LeftPositionNotification(PuCommon.Properties.Translations.NOTIFICATION_TEXT_A_TORNADO_CHART_WAS_CREATED_RIGHT_CLICK_IT_AND_SELECT_EDIT_TORNADO_CHART_TO_CUSTOMIZE_IT
                        , PuCommon.Properties.Translations.NOTIFICATION_TITLE_A_TORNADO_CHART_WAS_CREATED_RIGHT_CLICK_IT_AND_SELECT_EDIT_TORNADO_CHART_TO_CUSTOMIZE_IT
                        , NotificationType.Notification));
                }

                FeatureUsageManager.Update("EXCEL.TORNADO_CHART.CREATE_UPDATE");

                return true;
            }
            finally
            {
                // Runs on every exit, including the early returns before screen updating was
                // turned off.
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Draws the two headers and, for each category row, a left bar, a right bar, a centred
        /// category label and a value label outside each bar. Each shape is named by its role and
        /// given serialized alternative text for the Initialize methods to read back. Here
        /// companySeries holds the two series and marketSeries holds the categories.
        /// </summary>
        private void CreateShapes(TornadoChartSettings tornadoChartSettings, Worksheet chartWorksheet, string dataSheetName, PuAddress puAddressDatas
            , List<PuSerie> companySeries, List<PuSerie> marketSeries)
        {
            float left = tornadoChartSettings.Left;
            // Moved down 15 to leave room for the 15-high total text box that CreateTotalShape
            // puts at Top.
            float top = tornadoChartSettings.Top + 15f;


            // The largest cell value in column StartColumn and the largest in StartColumn + 1.
            // These scale the left and right bars respectively.
            var companyMaxValue = puAddressDatas.Cells.Where(c => c.ColumnIndex == puAddressDatas.StartColumn).Max(c => c.Value);
            var marketMaxValue = puAddressDatas.Cells.Where(c => c.ColumnIndex == puAddressDatas.StartColumn + 1).Max(c => c.Value);

            var maxValue = System.Math.Max(companyMaxValue, marketMaxValue);

            // The side with the larger maximum gets the full 200 and the other side is scaled
            // down. For example, maxima of 50 and 100 give LeftWidth 100 and RightWidth 200.
            LeftWidth = (float)(MAX_LEFT_WIDTH * (companyMaxValue / maxValue));
            RightWidth = (float)(MAX_RIGHT_WIDTH * (marketMaxValue / maxValue));

            // Index 0 goes on the left side and index 1 on the right, in the order FillSeries
            // produced them.
            var companySerie = companySeries[0];
            var marketSerie = companySeries[1];

            // The left header is 200 wide with its right edge at left + 80 + LeftWidth, the inner
            // edge of the left bars. Its right-aligned text therefore ends where the bars meet the
            // category column.
            var labelSerieLeftShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                left + DATA_SHAPE_ETIQUETTE_WIDTH + LeftWidth - (MAX_LEFT_WIDTH), top, SERIE_SHAPE_WIDTH, SHAPE_HEIGHT);
            labelSerieLeftShape.FillVisible = MsoTriState.msoFalse;
            labelSerieLeftShape.LineVisible = MsoTriState.msoFalse;
            labelSerieLeftShape.Text = ChartManager.GetSerieShapeText(companySerie, tornadoChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked
                , tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues, tornadoChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage
                , tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
            labelSerieLeftShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignRight;
            labelSerieLeftShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            labelSerieLeftShape.FontBold = MsoTriState.msoTrue;
            labelSerieLeftShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
            labelSerieLeftShape.Name = "POWER_USER_TORNADO_CHART_SERIE_SHAPE";
            var puSerie = companySerie;
            labelSerieLeftShape.AlternativeText = puSerie.Serialize();
            labelSerieLeftShape.Select(false);

            // The right header starts where the right bars start (after both margins and the
            // category column) and is left-aligned.
            var labelSerieRightShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                left + DATA_SHAPE_ETIQUETTE_WIDTH + LeftWidth + CATEGORY_MARGIN + CATEGORY_WIDTH + CATEGORY_MARGIN, top, SERIE_SHAPE_WIDTH, SHAPE_HEIGHT);
            labelSerieRightShape.FillVisible = MsoTriState.msoFalse;
            labelSerieRightShape.LineVisible = MsoTriState.msoFalse;
            labelSerieRightShape.Text = ChartManager.GetSerieShapeText(marketSerie, tornadoChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked
                , tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues, tornadoChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage
                , tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
            labelSerieRightShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignLeft;
            labelSerieRightShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            labelSerieRightShape.FontBold = MsoTriState.msoTrue;
            labelSerieRightShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
            labelSerieRightShape.Name = "POWER_USER_TORNADO_CHART_SERIE_SHAPE";
            var puSerie2 = marketSerie;
            labelSerieRightShape.AlternativeText = puSerie2.Serialize();
            labelSerieRightShape.Select(false);

            // Row i is placed 40 × i below the headers and reads sheet row StartRow - 1 + i. So
            // categories 1..n map to rows StartRow..StartRow + n - 1.
            for (var i = 1; i <= marketSeries.Count; i++)
            {
                var currentTop = top + i * 40;
                var company = marketSeries[i - 1];
                var valueCompany = new PuCell(ConstantsExcel.Instance.Application, dataSheetName, puAddressDatas.StartRow - 1 + i, puAddressDatas.StartColumn);
                var valueMarket = new PuCell(ConstantsExcel.Instance.Application, dataSheetName, puAddressDatas.StartRow - 1 + i, puAddressDatas.StartColumn + 1);
                // Left bars are scaled against the same maxValue as the right bars, so the lengths
                // on the two sides can be compared. For example, a value of 25 with maxValue 100
                // gives a width of 50.
                var width = (float)(MAX_LEFT_WIDTH * (valueCompany.Value / maxValue));

                // Each left bar is right-aligned to left + 80 + LeftWidth, so it grows leftwards.
                // With LeftWidth 100 and width 50, it spans left + 130 to left + 180.
                var leftShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                    left + DATA_SHAPE_ETIQUETTE_WIDTH + LeftWidth - width, currentTop, width, SHAPE_HEIGHT);
                leftShape.Name = "POWER_USER_TORNADO_CHART_DATA_SHAPE";
                var puSeries = new PuSeries(companySerie, company);
                leftShape.AlternativeText = puSeries.Serialize();
                leftShape.Select(false);

                // Each right bar starts at left + 80 + LeftWidth + 120 and grows rightwards,
                // scaled against the same maxValue.
                var rightShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                    left + DATA_SHAPE_ETIQUETTE_WIDTH + LeftWidth + CATEGORY_MARGIN + CATEGORY_WIDTH + CATEGORY_MARGIN, currentTop, (float)(MAX_RIGHT_WIDTH * (valueMarket.Value / maxValue)), SHAPE_HEIGHT);
                rightShape.Name = "POWER_USER_TORNADO_CHART_DATA_SHAPE";
                var puSeries2 = new PuSeries(marketSerie, company);
                rightShape.AlternativeText = puSeries2.Serialize();
                rightShape.Select(false);

                // The category label fills the 100-wide gap between the bars, positioned back from
                // the right bar's start by one margin and the column width. Text that doesn't fit
                // vertically is clipped.
                var bodyShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                    rightShape.Left - CATEGORY_MARGIN - CATEGORY_WIDTH, rightShape.Top, CATEGORY_WIDTH, SHAPE_HEIGHT);
                bodyShape.FillVisible = MsoTriState.msoFalse;
                bodyShape.LineVisible = MsoTriState.msoFalse;
                bodyShape.Text = ChartManager.GetMarketShapeText(company, true, tornadoChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked
                    , tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues, tornadoChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage
                    , tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
                bodyShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
                bodyShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignCenter;
                bodyShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                bodyShape.SetVerticalOverflow(VerticalOverflow.Clip);
                bodyShape.Name = "POWER_USER_TORNADO_CHART_CATEGORY_LABEL_SHAPE";
                bodyShape.AlternativeText = company.Serialize();
                bodyShape.Select(false);

                // Sits 80 to the left of the left bar's outer end, so the value label follows the
                // bar's length. Auto-size then fits the shape to its unwrapped text.
                var labelShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                    leftShape.Left - DATA_SHAPE_ETIQUETTE_WIDTH, leftShape.Top, DATA_SHAPE_ETIQUETTE_WIDTH, SHAPE_HEIGHT);
                labelShape.FillVisible = MsoTriState.msoFalse;
                labelShape.LineVisible = MsoTriState.msoFalse;
                labelShape.Text = ChartManager.GetDataShapeText(valueCompany.Value, tornadoChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked
                    , tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues, valueCompany.Value / puAddressDatas.GetTotalWeight(), tornadoChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked
                    , tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                labelShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignRight;
                labelShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                labelShape.WordWrap = MsoTriState.msoFalse;
                labelShape.AutoSize = MsoAutoSize.msoAutoSizeShapeToFitText;
                labelShape.Name = "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE";
                // The label stores its value, its share of the range's total weight and the series
                // Id. The Id is what GetSerieLabelColor and GetSerieInfos match on.
                var labelSerie = new PuSerie("", valueCompany.Value, valueCompany.Value / puAddressDatas.GetTotalWeight()) {Id = companySerie.Id};
                var puSeriesLabel = new PuSeries(companySerie, company) { DataSerie = labelSerie };
                labelShape.AlternativeText = puSeriesLabel.Serialize();
                labelShape.Select(false);

                // Starts at the right bar's outer end, mirroring the left label.
                var labelShape2 = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                    rightShape.Left + rightShape.Width, rightShape.Top, DATA_SHAPE_ETIQUETTE_WIDTH, SHAPE_HEIGHT);
                labelShape2.FillVisible = MsoTriState.msoFalse;
                labelShape2.LineVisible = MsoTriState.msoFalse;
                labelShape2.Text = ChartManager.GetDataShapeText(valueMarket.Value, tornadoChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked
                    , tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues, valueMarket.Value / puAddressDatas.GetTotalWeight(), tornadoChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked
                    , tornadoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                labelShape2.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignLeft;
                labelShape2.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                labelShape2.WordWrap = MsoTriState.msoFalse;
                labelShape2.AutoSize = MsoAutoSize.msoAutoSizeShapeToFitText;
                labelShape2.Name = "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE";
                var labelSerie2 = new PuSerie("", valueMarket.Value, valueMarket.Value / puAddressDatas.GetTotalWeight()) { Id = marketSerie.Id };
                var puSeriesLabel2 = new PuSeries(marketSerie, company) { DataSerie = labelSerie2 };
                labelShape2.AlternativeText = puSeriesLabel2.Serialize();
                labelShape2.Select(false);

                leftShape.FillVisible = MsoTriState.msoTrue;
                // Styling saved for a series name is reused when present. Otherwise the left side
                // gets default colour 0 and a black, regular, size-11 label.
                if (tornadoChartSettings.SeriesSettings.TryGetValue(companySerie.Name, out var puSerieSettings))
                {
                    leftShape.FillForeColor = puSerieSettings.FillColor;
                    labelShape.FontFillForeColor = puSerieSettings.LabelColor;
                    labelShape.FontSize = puSerieSettings.LabelSize;
                    labelShape.FontBold = puSerieSettings.IsBold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                    labelShape.FontItalic = puSerieSettings.IsItalic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
                else
                {
                    leftShape.FillForeColor = GetDefaultColor(0);
                    labelShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
                    labelShape.FontSize = 11;
                    labelShape.FontBold = MsoTriState.msoFalse;
                    labelShape.FontItalic = MsoTriState.msoFalse;
                }

                rightShape.FillVisible = MsoTriState.msoTrue;
                if (tornadoChartSettings.SeriesSettings.TryGetValue(marketSerie.Name, out var puSerieSettings2))
                {
                    rightShape.FillForeColor = puSerieSettings2.FillColor;
                    labelShape2.FontFillForeColor = puSerieSettings2.LabelColor;
                    labelShape2.FontSize = puSerieSettings2.LabelSize;
                    labelShape2.FontBold = puSerieSettings2.IsBold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                    labelShape2.FontItalic = puSerieSettings2.IsItalic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
                else
                {
                    // Default colour index 1 keeps the right side distinct from the left side's
                    // index 0.
                    rightShape.FillForeColor = GetDefaultColor(1);
                    labelShape2.FontFillForeColor = ColorHelper.BLACK_COLOR;
                    labelShape2.FontSize = 11;
                    labelShape2.FontBold = MsoTriState.msoFalse;
                    labelShape2.FontItalic = MsoTriState.msoFalse;
                }

                // Sets a base line weight before SetShapeBorder applies the chart's border
                // settings.
                leftShape.LineWeight = 0.25f;
                SetShapeBorder(tornadoChartSettings, leftShape);
                rightShape.LineWeight = 0.25f;
                SetShapeBorder(tornadoChartSettings, rightShape);
            }
        }

        /// <summary>
        /// Draws the title and total text box across the full ChartWidth at the chart's Left/Top,
        /// above the headers. It relies on CreateShapes having already set LeftWidth and
        /// RightWidth.
        /// </summary>
        private void CreateTotalShape(TornadoChartSettings tornadoChartSettings, Worksheet chartWorksheet, PuAddress puAddress)
        {
            // Stores the chart title and the range's total weight with a percentage of 0, for the
            // total shape text and its alternative text.
            var labelSerie = new PuSerie(tornadoChartSettings.ExcelChartTitle, puAddress.GetTotalWeight(), 0);
            var labelShape = WorksheetManager.Instance.CreateTextBox(chartWorksheet, MsoTextOrientation.msoTextOrientationHorizontal, tornadoChartSettings.Left,
                tornadoChartSettings.Top, ChartWidth, 15f);
            ShapeManager.SetDefaultValues(labelShape);
            labelShape.Name = TotalChartShapeName;
            labelShape.AlternativeText = labelSerie.Serialize();
            labelShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
            labelShape.SetHorizontalAlignment(PowerUser.Model.Office.HorizontalAlignment.Left);
            labelShape.Text = ChartManager.GetTotalShapeText(labelSerie, tornadoChartSettings.ExcelChartsTotalsChartValuesNumberIsChecked
                , tornadoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, tornadoChartSettings.ExcelChartsNumberFormatsDecimalsValues);
            labelShape.FontBold = MsoTriState.msoTrue;
            labelShape.LineVisible = MsoTriState.msoFalse;
            labelShape.FillVisible = MsoTriState.msoFalse;
            labelShape.Select(false);
        }

        /// <summary>
        /// The size and position come from the inherited GetBackgroundShapeDimension. The white
        /// rectangle has no outline and is sent behind the rest after grouping.
        /// </summary>
        private void CreateBackgroundShape(Worksheet chartWorksheet)
        {
            var shapeDimension = GetBackgroundShapeDimension();
            var shape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle, shapeDimension.Left, shapeDimension.Top, shapeDimension.Width, shapeDimension.Height);

            ShapeManager.SetDefaultValues(shape);
            shape.Name = "POWER_USER_TORNADO_CHART_BACKGROUND_SHAPE";
            shape.FillForeColor = ColorHelper.WHITE_COLOR;
            shape.LineVisible = MsoTriState.msoFalse;
            shape.Select(false);
        }

        #endregion

        /// <summary>
        /// Gathers the editable styling of one series. It returns null when selectedIndex is
        /// outside Series.
        /// </summary>
        public override PuSerieSettings GetSerieInfos(ChartSettings chartSettings, int selectedIndex)
        {
            if (chartSettings.Series.Count <= selectedIndex || selectedIndex < 0)
            {
                return null;
            }

            var puSerie = chartSettings.Series[selectedIndex];
            var fillColor = puSerie.FillColor.PuColor;
            var labelColor = puSerie.LabelColor.PuColor;
            var isBold = false;
            var isItalic = false;
            // Defaults used when no label or bar of this series is found.
            var labelSize = 12f;

            // Checks both the label and the bar shapes whose stored Serie1 Id matches. Bold and
            // italic become true if any matching shape has them, while labelSize is overwritten by
            // each match, so the last matching shape's size is kept.
            foreach (OfficeShape groupShape in chartSettings.Shape.GroupItems)
            {
                var text = groupShape.AlternativeText;
                switch (groupShape.Name)
                {
                    case "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE":
                        var labelSeriVm = new PuSerieViewModel { Serie = text.Deserialize<PuSeries>().Serie1 };
                        if (labelSeriVm.Serie.Id == puSerie.Serie.Id)
                        {
                            if (groupShape.FontBold == MsoTriState.msoTrue)
                            {
                                isBold = true;
                            }
                            if (groupShape.FontItalic == MsoTriState.msoTrue)
                            {
                                isItalic = true;
                            }
                            labelSize = groupShape.FontSize;
                        }
                        break;
                    case "POWER_USER_TORNADO_CHART_DATA_SHAPE":
                        var categorySeriVm = new PuSerieViewModel { Serie = text.Deserialize<PuSeries>().Serie1 };
                        if (categorySeriVm.Serie.Id == puSerie.Serie.Id)
                        {
                            if (groupShape.FontBold == MsoTriState.msoTrue)
                            {
                                isBold = true;
                            }
                            if (groupShape.FontItalic == MsoTriState.msoTrue)
                            {
                                isItalic = true;
                            }
                            labelSize = groupShape.FontSize;
                        }
                        break;
                }
            }

            // Colours come from the series view model, while bold, italic and size come from the
            // shapes scanned above.
            var serieSettings = new PuSerieSettings
            {
                Name = puSerie.Serie.Name,
                IsBold = isBold,
                IsItalic = isItalic,
                LabelSize = labelSize,
                FillColor = fillColor,
                LabelColor = labelColor
            };
            return serieSettings;
        }
    }
}
