/*
 * Builds a Marimekko-style chart on an Excel worksheet out of plain rectangles and text boxes,
 * grouped into one shape, and reads its settings back from that group when it is edited. Creation
 * runs data shapes, legend shapes, category labels, total title and background, in that order,
 * into a shared row-by-column shape array. Each piece is selected as it is made, and the whole
 * selection is then grouped. Every part stores serialized series data in its alternative text, and
 * the rebuild and Initialize methods match parts by shape name and series Id. Refresh rebuilds
 * each existing chart from its stored range and deletes the old group only when the rebuild
 * succeeds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Charts.Mekko;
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

namespace ZalbeVik.Model.Mekko
{
    /// <summary>
    /// Singleton manager for Mekko charts in Excel. The base class supplies range selection, series
    /// filling, settings storage and shape borders, and this class supplies the layout.
    /// </summary>
    internal class MekkoManagerExcel : ChartManagerExcel
    {
        #region Singleton
        /// <summary>
        /// Volatile, so the double-checked lock in Instance never hands out a reference to a
        /// half-built object.
        /// </summary>
        private static volatile MekkoManagerExcel _instance;
        private static readonly object Lock = new object();
        /// <summary>
        /// Plot area in points: all column widths add up to TOTAL_WIDTH, and every full column
        /// stack is TOTAL_HEIGHT tall.
        /// </summary>
        private const int TOTAL_HEIGHT = 200;
        private const int TOTAL_WIDTH = 400;
        /// <summary>
        /// Fixed gap between the right edge of the plot and the legend, added to the user's legend
        /// left margin.
        /// </summary>
        private const int DEFAULT_LEGEND_MARGIN = 20;
        /// <summary>
        /// Side of each legend color swatch, and also the row pitch of the legend (plus 2) and the
        /// height of the total title box.
        /// </summary>
        private const int SERIE_COLOR_WIDTH = 15;
        /// <summary>
        /// Widest legend text box and tallest category label of the current build. Both are reset
        /// to zero before each build, because they are static and would otherwise keep values from
        /// an earlier chart.
        /// </summary>
        private static float _maxSerieWidth;
        private static float _maxMarketHeight;
        /// <summary>
        /// Alternative-text marker for parts whose value rounds to zero; tagged parts are deleted
        /// after grouping.
        /// </summary>
        private const string POWER_USER_DELETE_TAG = "POWER_USER_DELETE_TAG";
        /// <summary>
        /// Upper bound on the decimal places recovered from existing data labels.
        /// </summary>
        private const int MAX_DECIMALS = 9;

        /// <summary>
        /// Public and mutable, so any code can change the pane title shown for this chart type.
        /// </summary>
        public static string TaskPaneTitle = Translations.MEKKO_CHART;

        private MekkoManagerExcel()
        {
        }

        /// <summary>
        /// Lazily creates the single instance; the second null check inside the lock stops two
        /// threads that both passed the first check from each creating one.
        /// </summary>
        public static MekkoManagerExcel Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new MekkoManagerExcel();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region Abstract properties
        public override ChartType ChartType
        {
            get { return ChartType.Mekko; }
        }

        protected override TaskPaneEnum ChartTaskPaneEnum
        {
            get { return TaskPaneEnum.Mekko; }
        }

        public override string ChartShapeName
        {
            get { return "POWER_USER_MEKKO_CHART"; }
        }

        public override string TotalChartShapeName
        {
            get { return "POWER_USER_MEKKO_CHART_TOTAL_SHAPE"; }
        }
        #endregion

        /// <summary>
        /// Data rectangles and legend swatches are the two shape kinds that get SetShapeBorder
        /// during creation.
        /// </summary>
        public override bool IsBorderShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_MEKKO_CHART_SERIE_COLOR_SHAPE":
                case "POWER_USER_MEKKO_CHART_DATA_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        protected override bool IsDataShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_MEKKO_CHART_DATA_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        protected override bool IsDataLabelShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Always false; legend entries are recognized through IsLegendShape instead.
        /// </summary>
        protected override bool IsSerieShape(string shapeName)
        {
            return false;
        }

        protected override bool IsCategoryShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_MEKKO_CHART_MARKET_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        protected override bool IsLegendShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_MEKKO_CHART_SERIE_COLOR_SHAPE":
                case "POWER_USER_MEKKO_CHART_SERIE_SHAPE":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// User entry point: asks for a data range, and a cancelled prompt (null) creates nothing.
        /// </summary>
        public override void CreateChart()
        {
            var selectedRange = SelectRange(ChartManager.SelectDataSourcePrompt, RangeSelectionTitle, "");
            if (selectedRange == null) return;

            // Places the chart 40 points right of the selected range and 20 points below its top.
            // For a range at left 100 with width 200, the chart starts at left 340.
            var ChartSettings = new MekkoChartSettings
            {
                Creating = true,
                ShouldRefreshPane = true,
                Left = selectedRange.Left + selectedRange.Width + 40,
                Top = selectedRange.Top + 20
            };
            // Data and chart go on the same sheet, the one active when the command runs.
            string dataSheetName = (string)ConstantsExcel.Instance.ActiveSheet.Name;
            CreateChart(ChartSettings, dataSheetName, dataSheetName, selectedRange);
        }

        /// <summary>
        /// Builds one chart from a data range onto the named sheet. It returns false without
        /// drawing when the settings type is wrong, the sheet is missing, or the weights or data
        /// area are rejected. Used both for new charts and by RefreshCharts.
        /// </summary>
        protected override bool CreateChart<T>(PuAddress puAddressDatas, string dataSheetName, string chartSheetName, T excelChartSettings)
        {
            try
            {
                var chartSettings = excelChartSettings as MekkoChartSettings;

                // The generic settings must be Mekko settings; any other type logs a warning and
                // creates nothing.
                if (chartSettings == null)
                {
                    LogHelper.Warning("An error occurred while creating the " + ChartName + " chart"); return false;
                }
                // Clears any existing selection, because every new part is added to the selection
                // and the whole selection is grouped later.
                WorksheetManager.Instance.UnSelectShapes();
                var chartWorksheet = ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[chartSheetName] as Worksheet;
                if (chartWorksheet == null)
                {
                    return false;
                }
                // Screen updates stay off during the build and are switched back on in the outer
                // finally block. Calculate refreshes formula results before the cell values are
                // read.
                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                ConstantsExcel.Instance.Application.Calculate();

                // The grand total is the divisor for every column width and percentage, so a total
                // that HasValue rejects stops the build before any shape exists.
                double totalValue = puAddressDatas.GetTotalWeight();
                if (!totalValue.HasValue())
                {
                    NotificationManager.AddNotification(new LeftPositionNotification(Translations.NOTIFICATION_TEXT_MEKKO_SHEET_CAN_T_HAVE_NULL_OR_NEGATIVE_VALUES, Translations.NOTIFICATION_TITLE_MEKKO_SHEET_CAN_T_HAVE_NULL_OR_NEGATIVE_VALUES, NotificationType.Warning, 7));
                    return false;
                }

                if (!IsDataAreaValid(puAddressDatas))
                {
                    NotificationManager.AddNotification(new LeftPositionNotification(Translations.NOTIFICATION_TEXT_THE_DATA_AREA_IS_NOT_VALID, Translations.NOTIFICATION_TITLE_THE_DATA_AREA_IS_NOT_VALID, NotificationType.Warning, 7));
                    return false;
                }


                // Both lists are zero-based in data order, so row r maps to dataSeries[r -
                // StartRow] and column c to marketSeries[c - StartColumn].
                var dataSeries = new List<PuSerie>();
                FillSeries(dataSheetName, puAddressDatas, dataSeries, true);

                var marketSeries = new List<PuSerie>();
                FillCategories(dataSheetName, puAddressDatas, marketSeries, true);

                // Reset here because CreateSerieShapes and CreateMarketShapes only ever raise
                // these values.
                _maxMarketHeight = _maxSerieWidth = 0;
                // Screen updating is turned on just long enough to activate the chart sheet, then
                // switched off again even if activation throws.
                try
                {
                    ConstantsExcel.Instance.Application.ScreenUpdating = true;
                    chartWorksheet.Activate();
                }
                finally
                {
                    ConstantsExcel.Instance.Application.ScreenUpdating = false;
                }

                // Indexed by absolute sheet row and column, so its size is LastRow+1 by
                // LastColumn+1 and the cells before StartRow or StartColumn stay null. The lookup
                // helpers skip those nulls.
                var formes = new OfficeShape[puAddressDatas.LastRow + 1, puAddressDatas.LastColumn + 1];
                // Order matters: legend, category labels and title all take their positions from
                // the data shapes stored in the array by this call.
                CreateDataShapes(chartSettings, chartWorksheet, dataSheetName, formes, puAddressDatas, dataSeries, marketSeries);
                CreateSerieShapes(chartSettings, chartWorksheet, formes, puAddressDatas, dataSeries);
                CreateMarketShapes(chartSettings, chartWorksheet, formes, puAddressDatas, marketSeries);
                CreateTotalShape(chartSettings, chartWorksheet, formes, puAddressDatas);
                CreateBackgroundShape(chartWorksheet);

                // Selection only applies on the active sheet, so the chart sheet is activated
                // again before the selected parts are grouped.
                chartWorksheet.Activate();
                // Groups everything selected during the build, so a part that was not selected
                // would stay outside the chart.
                var chartShape = WorksheetManager.Instance.GroupShapes(WorksheetManager.Instance.GetSelectedShapes());

                chartShape.Name = ChartShapeName;
                // The group's alternative text records the source range name, which RefreshCharts
                // later reads back to rebuild the chart.
                var shapeGroup = new ChartShapeGroup(puAddressDatas.RangeName);
                chartShape.AlternativeText = shapeGroup.Serialize();

                // Walks the group items from last to first, so deleting an item does not shift the
                // positions still to be visited.
                for (int j = chartShape.GroupItems.Count; j >= 1; j--)
                {
                    OfficeShape officeShape = chartShape.GroupItems[j - 1];
                    // Removes the near-zero parts tagged in CreateDataShapes, making each one
                    // visible before deleting it.
                    if (!String.IsNullOrEmpty(officeShape.AlternativeText) && officeShape.AlternativeText == POWER_USER_DELETE_TAG)
                    {
                        officeShape.Visible = MsoTriState.msoTrue;
                        officeShape.Delete();
                    }
                    else if (officeShape.Name == "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE")
                    {
                        officeShape.ZOrder(MsoZOrderCmd.msoBringToFront);
                    }
                }

                chartShape.Select(true);

                // Only a new chart shows the "created" notice; rebuilds from RefreshCharts do not.
                if (chartSettings.Creating)
                {
                    NotificationManager.AddNotification(new LeftPositionNotification(Translations.NOTIFICATION_TEXT_A_MEKKO_CHART_WAS_CREATED_RIGHT_CLICK_IT_AND_SELECT_EDIT_MEKKO_CHART_TO_CUSTOMIZE_IT, Translations.NOTIFICATION_TITLE_A_MEKKO_CHART_WAS_CREATED_RIGHT_CLICK_IT_AND_SELECT_EDIT_MEKKO_CHART_TO_CUSTOMIZE_IT, NotificationType.Success, 7));
                }
                FeatureUsageManager.Update("EXCEL.MEKKO_CHART.CREATE_UPDATE", 1);
                return true;
            }
            finally
            {
                // Restores screen updating on every exit path, including the early returns and
                // exceptions.
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }


        /// <summary>
        /// Lays out one rectangle and one matching label box per cell that has both a usable column
        /// weight and a usable row weight. Each column's width is its share of the grand total, and
        /// each cell's height is its share of the column. Rows are stacked downward and columns
        /// placed left to right from the shapes already stored in formes.
        /// </summary>
        private void CreateDataShapes(MekkoChartSettings mekkoChartSettings, Worksheet chartWorksheet, string dataSheetName, OfficeShape[,] formes, PuAddress puAddress, List<PuSerie> companySeries, List<PuSerie> marketSeries)
        {
            // The first shape selected replaces the current selection, and every later one extends
            // it.
            bool first = true;
            var left = mekkoChartSettings.Left;
            // Data starts 15 points below the chart top, leaving room for the total title that
            // CreateTotalShape puts at Top.
            var top = mekkoChartSettings.Top + 15;

            double totalWeight = puAddress.GetTotalWeight();
            for (int columnIndex = puAddress.StartColumn; columnIndex <= puAddress.LastColumn; columnIndex++)
            {
                for (int rowIndex = puAddress.StartRow; rowIndex <= puAddress.LastRow; rowIndex++)
                {
                    var columnWeight = puAddress.GetColumnWeight(columnIndex);
                    if (!columnWeight.HasValue())
                    {
                        continue;
                    }
                    var rowWeight = puAddress.GetRowWeight(rowIndex);
                    if (!rowWeight.HasValue())
                    {
                        continue;
                    }
                    if (columnWeight.HasValue() && rowWeight.HasValue())
                    {
                        var value = puAddress.GetCell(columnIndex, rowIndex).Value;
                        // Width is the column's share of TOTAL_WIDTH. With a total of 100 and a
                        // column weight of 25, the width is 400 × 25 / 100 = 100 points.
                        var width = TOTAL_WIDTH * (float)columnWeight / (float)totalWeight;
                        // Height is the cell's share of its column times TOTAL_HEIGHT. A value of
                        // 10 in a column weighing 25 gives 200 × 10 / 25 = 80 points, so a full
                        // column stack is 200 points tall.
                        var height = TOTAL_HEIGHT * (float)value / (float)columnWeight;
                        var officeShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle, left, top, width, height);
                        ShapeManager.SetDefaultValues(officeShape);
                        officeShape.Name = "POWER_USER_MEKKO_CHART_DATA_SHAPE";
                        // Series lists are zero-based, so the absolute indexes are shifted by the
                        // range start.
                        var companySerie = companySeries[rowIndex - puAddress.StartRow];
                        var marketSerie = marketSeries[columnIndex - puAddress.StartColumn];
                        var serieShape = new PuSeries(companySerie, marketSerie);
                        // Stores the row series and column series pair so that later reads can
                        // match this rectangle to its legend entry by Id.
                        officeShape.AlternativeText = serieShape.Serialize();
                        SetShapeBorder(mekkoChartSettings, officeShape);

                        // Second rectangle with the same bounds and no outline or margins, used as
                        // the text label drawn over the data rectangle.
                        var officeShape2 = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle, left, top, width, height);
                        ShapeManager.SetDefaultValues(officeShape2);
                        officeShape2.RemoveShapeEffects();
                        officeShape2.RemoveMargins();
                        officeShape2.LineVisible = MsoTriState.msoFalse;
                        officeShape2.Name = "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE";

                        // Recorded before the position lookups below so that later rows and
                        // columns can stack against it.
                        formes[rowIndex, columnIndex] = officeShape;

                        // Below the first row, the shape sits directly under the nearest filled
                        // cell above it in the same column. If there is none, it falls back to the
                        // chart's data top.
                        if (rowIndex > puAddress.StartRow)
                        {
                            var previousShape = GetPreviousShapeByColumn(formes, rowIndex, columnIndex);
                            officeShape.Top = (previousShape?.Top ?? top) + (previousShape?.Height ?? 0);
                            officeShape2.Top = officeShape.Top;
                        }
                        // Right of the first column, the shape starts at the right edge of the
                        // nearest filled cell to its left in the same row. Skipped columns
                        // therefore leave no gap.
                        if (columnIndex > puAddress.StartColumn)
                        {
                            var previousShape = GetPreviousShapeByRow(formes, rowIndex, columnIndex);
                            officeShape.Left = (previousShape?.Left ?? left) + (previousShape?.Width ?? 0);
                            officeShape2.Left = officeShape.Left;
                        }
                        officeShape.Select(first);
                        officeShape2.Select(false);
                        if (first)
                            first = false;

                        var cell = new PuCell(ConstantsExcel.Instance.Application, dataSheetName, rowIndex, columnIndex);
                        // The label's series carries the cell value and its share of the grand
                        // total. For example, 10 of 100 gives 0.1. It takes the Id of the row
                        // series, and GetSerieLabelColor and GetSerieInfos match on that Id.
                        var dataSerie = new PuSerie(string.Empty, cell.Value, cell.Value / totalWeight) { Id = companySeries[rowIndex - puAddress.StartRow].Id };
                        officeShape2.Text = ChartManager.GetDataShapeText(dataSerie.Value, mekkoChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues, dataSerie.Percentage, mekkoChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                        officeShape2.TextFrameAutoSize = true;

                        serieShape.DataSerie = dataSerie;
                        officeShape2.AlternativeText = serieShape.Serialize();

                        // Values that round to zero at two decimals are tagged for deletion after
                        // grouping. For example, 0.004 × 100 = 0.4 rounds to 0.
                        if (Convert.ToInt64(value * 100) == 0)
                        {
                            officeShape.AlternativeText = POWER_USER_DELETE_TAG;
                            officeShape2.AlternativeText = POWER_USER_DELETE_TAG;
                        }

                        PuSerieSettings serieSettings;
                        // Saved per-series styling, keyed by row-series name, overrides the
                        // default color. Without it, the fill comes from the range and the label
                        // text is white.
                        if (mekkoChartSettings.SeriesSettings.TryGetValue(companySerie.Name, out serieSettings))
                        {
                            officeShape.FillForeColor = serieSettings.FillColor;
                            officeShape2.FillForeColor = serieSettings.FillColor;
                            officeShape2.FontFillForeColor = serieSettings.LabelColor;
                            officeShape2.FontSize = serieSettings.LabelSize;
                            officeShape2.FontBold = serieSettings.IsBold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                            officeShape2.FontItalic = serieSettings.IsItalic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                        }
                        else
                        {
                            officeShape.FillForeColor = GetDefaultColor(puAddress, rowIndex);
                            officeShape2.FillForeColor = GetDefaultColor(puAddress, rowIndex);
                            officeShape2.FontFillForeColor = ColorHelper.WHITE_COLOR;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Adds one legend entry per row with a usable weight: a colored swatch and a text box
        /// right of it. The legend sits to the right of the plot, at the user's margins.
        /// </summary>
        private void CreateSerieShapes(MekkoChartSettings mekkoChartSettings, Worksheet chartWorksheet, OfficeShape[,] formes, PuAddress puAddress, List<PuSerie> series)
        {
            // The legend top is the data top (Top + 15) moved up by the user's top margin, which
            // InitializeLegendMargin recovers as data top minus legend top.
            var top = mekkoChartSettings.Top - mekkoChartSettings.ExcelChartLegendTopMargin + 15;
            // The bottom shape of the last column with shapes fixes the right edge; the legend
            // starts DEFAULT_LEGEND_MARGIN plus the user margin past it.
            var lastShape = GetLastColumnBottomShape(formes, puAddress);
            var left = lastShape.Left + lastShape.Width + DEFAULT_LEGEND_MARGIN + mekkoChartSettings.ExcelChartLegendLeftMargin;

            for (int rowIndex = puAddress.StartRow; rowIndex <= puAddress.LastRow; rowIndex++)
            {
                var rowIndex2 = rowIndex - puAddress.StartRow;
                var rowWeight = puAddress.GetRowWeight(rowIndex);
                if (!rowWeight.HasValue())
                {
                    continue;
                }
                var serie = series[rowIndex - puAddress.StartRow];
                // Rows are spaced 17 points apart, counted by their position in the range, so a
                // skipped row leaves an empty slot. The third row (offset 2) sits 34 points below
                // the legend top.
                var serieTop = top + rowIndex2 * (SERIE_COLOR_WIDTH + 2);
                var officeShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle, left, serieTop, SERIE_COLOR_WIDTH, SERIE_COLOR_WIDTH);
                ShapeManager.SetDefaultValues(officeShape);
                SetShapeBorder(mekkoChartSettings, officeShape);
                officeShape.Name = "POWER_USER_MEKKO_CHART_SERIE_COLOR_SHAPE";
                officeShape.AlternativeText = serie.Serialize();
                officeShape.Select(false);

                // The text box starts where the 15-point swatch ends, and autosize below then
                // grows it to fit the text.
                var officeShape2 = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle, left + SERIE_COLOR_WIDTH, serieTop, SERIE_COLOR_WIDTH, SERIE_COLOR_WIDTH);
                ShapeManager.SetDefaultValues(officeShape2);
                officeShape2.Name = "POWER_USER_MEKKO_CHART_SERIE_SHAPE";
                officeShape2.AlternativeText = serie.Serialize();
                officeShape2.Select(false);
                officeShape2.Text = ChartManager.GetSerieShapeText(serie, mekkoChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues, mekkoChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage, mekkoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
                officeShape2.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
                officeShape2.SetHorizontalAlignment(HorizontalAlignment.Left);
                officeShape2.FillVisible = MsoTriState.msoFalse;
                officeShape2.LineVisible = MsoTriState.msoFalse;
                officeShape2.AutoSize = MsoAutoSize.msoAutoSizeShapeToFitText;
                // Keeps the widest legend text box of this build in the shared static field.
                if (officeShape2.Width > _maxSerieWidth)
                {
                    _maxSerieWidth = officeShape2.Width;
                }

                PuSerieSettings serieSettings;
                if (mekkoChartSettings.SeriesSettings.TryGetValue(serie.Name, out serieSettings))
                {
                    officeShape.FillForeColor = serieSettings.FillColor;
                }
                else
                {
                    officeShape.FillForeColor = GetDefaultColor(puAddress, rowIndex);
                }
            }
        }

        /// <summary>
        /// Adds a category label under each column with a usable weight. Each label is centered on
        /// the column's bottom shape and autosized to its text.
        /// </summary>
        private static void CreateMarketShapes(MekkoChartSettings mekkoChartSettings, Worksheet chartWorksheet, OfficeShape[,] formes, PuAddress puAddress, List<PuSerie> series)
        {
            for (int columnIndex = puAddress.StartColumn; columnIndex <= puAddress.LastColumn; columnIndex++)
            {
                var columnWeight = puAddress.GetColumnWeight(columnIndex);
                if (!columnWeight.HasValue())
                {
                    continue;
                }
                // Passing LastRow+1 scans every row of the column and returns its bottom shape.
                var lastShape = GetPreviousShapeByColumn(formes, puAddress.LastRow + 1, columnIndex);
                // Starts at the column's width and 40 points tall, just below the stack; autosize
                // later resizes it to its text.
                var officeShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle, lastShape.Left, lastShape.Top + lastShape.Height, lastShape.Width, 40);
                ShapeManager.SetDefaultValues(officeShape);
                var serie = series[columnIndex - puAddress.StartColumn];
                officeShape.Name = "POWER_USER_MEKKO_CHART_MARKET_SHAPE";
                officeShape.AlternativeText = serie.Serialize();
                officeShape.Select(false);
                officeShape.WordWrap = MsoTriState.msoTrue;
                officeShape.Text = ChartManager.GetMarketShapeText(serie, true, mekkoChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues, mekkoChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage, mekkoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
                officeShape.SetVerticalAlignment(VerticalAlignment.Top);
                officeShape.AutoSize = MsoAutoSize.msoAutoSizeShapeToFitText;

                // Re-centers the label after autosize. A column at left 100 and width 80 with a
                // label 50 wide gives 100 + (80 − 50) / 2 = 115.
                officeShape.Left = lastShape.Left + (lastShape.Width - officeShape.Width) / 2;
                officeShape.FillVisible = MsoTriState.msoFalse;
                officeShape.LineVisible = MsoTriState.msoFalse;
                officeShape.RemoveMargins();
                // Keeps the tallest category label of this build in the shared static field.
                if (officeShape.Height > _maxMarketHeight)
                {
                    _maxMarketHeight = officeShape.Height;
                }
            }
        }

        /// <summary>
        /// Adds the title text box, showing the chart title and grand total, across the full plot
        /// width just above the data.
        /// </summary>
        private void CreateTotalShape(MekkoChartSettings mekkoChartSettings, Worksheet chartWorksheet, OfficeShape[,] formes, PuAddress puAddress)
        {
            var lastShape = GetLastColumnBottomShape(formes, puAddress);

            // Spans from the chart's left edge to the right edge of the rightmost column, so a
            // chart at left 340 whose last column ends at 740 gets a 400-point title.
            float width = (lastShape.Left + lastShape.Width) - mekkoChartSettings.Left;
            // Percentage is 0 because the total is not a share of anything.
            var serie = new PuSerie(mekkoChartSettings.ExcelChartTitle, puAddress.GetTotalWeight(), 0);
            OfficeShape officeShape = WorksheetManager.Instance.CreateTextBox(chartWorksheet, MsoTextOrientation.msoTextOrientationHorizontal,
                mekkoChartSettings.Left, mekkoChartSettings.Top, width, SERIE_COLOR_WIDTH);
            ShapeManager.SetDefaultValues(officeShape);
            officeShape.Name = TotalChartShapeName;
            officeShape.AlternativeText = serie.Serialize();
            officeShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
            officeShape.SetHorizontalAlignment(HorizontalAlignment.Center);
            officeShape.Text = ChartManager.GetTotalShapeText(serie, mekkoChartSettings.ExcelChartsTotalsChartValuesNumberIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues);
            officeShape.FontBold = MsoTriState.msoTrue;
            officeShape.LineVisible = MsoTriState.msoFalse;
            officeShape.FillVisible = MsoTriState.msoFalse;
            officeShape.Select(false);
        }

        /// <summary>
        /// Adds a white, outline-free rectangle behind all other parts, sized by
        /// GetBackgroundShapeDimension, and selects it so it joins the group.
        /// </summary>
        private void CreateBackgroundShape(Worksheet chartWorksheet)
        {
            var shapeDimension = GetBackgroundShapeDimension();

            var officeShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet, MsoAutoShapeType.msoShapeRectangle,
                shapeDimension.Left, shapeDimension.Top,
                shapeDimension.Width, shapeDimension.Height);
            ShapeManager.SetDefaultValues(officeShape);
            officeShape.Name = "POWER_USER_MEKKO_CHART_BACKGROUND_SHAPE";
            officeShape.FillForeColor = ColorHelper.WHITE_COLOR;
            officeShape.LineVisible = MsoTriState.msoFalse;
            officeShape.ZOrder(MsoZOrderCmd.msoSendToBack);
            officeShape.Select(false);
        }

        /// <summary>
        /// Scans the row from column 0 up to just before colIndex and returns the last non-null
        /// shape, which is the nearest filled cell to the left. Returns null when there is none.
        /// </summary>
        private static OfficeShape GetPreviousShapeByRow(OfficeShape[,] formes, int rowIndex, int colIndex)
        {
            OfficeShape lastShape = null;
            for (int i = 0; i < colIndex; i++)
            {
                var shape = formes[rowIndex, i];
                if (shape != null)
                {
                    lastShape = shape;
                }
            }
            return lastShape;
        }


        /// <summary>
        /// The bottom shape of the last column that holds any; it fixes the chart's right edge.
        /// </summary>
        private static OfficeShape GetLastColumnBottomShape(OfficeShape[,] formes, PuAddress puAddress)
        {
            OfficeShape lastShape = null;
            // Moves left from the last column and stops at the first column that has any shape.
            // This way a trailing column skipped for lack of weight does not set the right edge.
            for (int c = puAddress.LastColumn; c >= puAddress.StartColumn && lastShape == null; c--)
                lastShape = GetPreviousShapeByColumn(formes, puAddress.LastRow + 1, c);
            return lastShape;
        }

        /// <summary>
        /// Scans the column from row 0 up to just before rowIndex and returns the last non-null
        /// shape, which is the nearest filled cell above. With rowIndex = LastRow+1 it returns the
        /// bottom shape of the column.
        /// </summary>
        private static OfficeShape GetPreviousShapeByColumn(OfficeShape[,] formes, int rowIndex, int columnIndex)
        {
            OfficeShape lastShape = null;
            for (int i = 0; i < rowIndex; i++)
            {
                var shape = formes[i, columnIndex];
                if (shape != null)
                {
                    lastShape = shape;
                }
            }
            return lastShape;
        }

        /// <summary>
        /// Rebuilds every Mekko chart in the workbook from its stored source range and saved
        /// settings. Each old group is replaced only when its rebuild succeeds.
        /// </summary>
        public override void RefreshCharts()
        {
            // The active sheet is remembered because each rebuild activates its chart's sheet. The
            // finally block switches back to it.
            var oldWorksheet = ConstantsExcel.Instance.ActiveSheet.Name;
            try
            {
                // The Id of the selected chart, if any, decides which single rebuild refreshes the
                // task pane; 0 means none matches.
                var targetShape = WorksheetManager.Instance.GetFirstSelectedExcelShape();
                var targetShapeId = 0;
                if (targetShape!=null)
                    targetShapeId = targetShape.Id;
                ConstantsExcel.Instance.Application.ScreenUpdating = false;

                var shapesWithAlternativeText = WorkbookManager.Instance.GetShapesWithAlternativeText(ChartShapeName);
                // Walks the list from the end while rebuilding.
                for (var i = shapesWithAlternativeText.Count - 1; i >= 0; i--)
                {
                    var shape = shapesWithAlternativeText[i];
                    WorksheetManager.Instance.UnSelectShapes();
                    string dataSheetName;
                    // A chart whose stored range can no longer be resolved is left untouched.
                    var selectedRange = GetHistoricalRange<ChartShapeGroup>(shape, out dataSheetName);
                    if (selectedRange == null)
                    {
                        continue;
                    }
                    var chartSettings = GetChartSettings<MekkoChartSettings>(shape);
                    chartSettings.ShouldRefreshPane = shape.Id == targetShapeId;
                    string ChartSheetName = (shape.Parent as Worksheet)?.Name;
                    // Rebuilds on the sheet that holds the old group, reusing its data sheet and
                    // settings.
                    var operationSuccessful = CreateChart(chartSettings, dataSheetName, ChartSheetName, selectedRange);
                    // Deleting only after success keeps the old chart when the rebuild returns
                    // false.
                    if (operationSuccessful)
                    {
                        shape.Delete();
                    }
                }
            }
            finally
            {
                ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[oldWorksheet].Activate();
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Collects the fill color, label color and label font style for the series at
        /// selectedIndex. An index outside the list returns null.
        /// </summary>
        public override PuSerieSettings GetSerieInfos(ChartSettings chartSettings, int selectedIndex)
        {
            if (chartSettings.Series.Count <= selectedIndex || selectedIndex < 0)
            {
                return null;
            }
            var serieVm = chartSettings.Series[selectedIndex];
            var fillColor = serieVm.FillColor.PuColor;
            var seriesColor2 = serieVm.LabelColor.PuColor;
            var isBold = false;
            var isItalic = false;
            // Defaults used when no matching label is found: plain text at size 12.
            float labelSize = 12;
            var group = chartSettings.Shape.AlternativeText.Deserialize<ChartShapeGroup>();

            bool generateLabelColors = false;
            Version version;
            // Groups whose version string parses to the fixed version or later take label styling
            // from the data-label boxes. Older or unparsable versions take it from the data
            // rectangles.
            if (Version.TryParse(group.Version, out version))
            {
                if (version.CompareTo(new Version(1, 6, 469, 0)) >= 0)
                {
                    generateLabelColors = true;
                }
            }
            // Each matching shape adds bold or italic if set and overwrites the size, so the last
            // match fixes the size, while one bold or italic match is enough to set that flag.
            foreach (OfficeShape officeShape in chartSettings.Shape.GroupItems)
            {
                string alternativeText = officeShape.AlternativeText;
                switch (officeShape.Name)
                {
                    case "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE":
                        if (!generateLabelColors)
                            continue;
                        var labelSerieViewModel = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSeries>().Serie1 };
                        if (labelSerieViewModel.Serie.Id == serieVm.Serie.Id)
                        {
                            if (officeShape.FontBold == MsoTriState.msoTrue)
                            {
                                isBold = true;
                            }
                            if (officeShape.FontItalic == MsoTriState.msoTrue)
                            {
                                isItalic = true;
                            }
                            labelSize = officeShape.FontSize;
                        }
                        continue;

                    case "POWER_USER_MEKKO_CHART_DATA_SHAPE":
                        if (generateLabelColors)
                            continue;
                        var serieViewModel = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSeries>().Serie1 };
                        if (serieViewModel.Serie.Id == serieVm.Serie.Id)
                        {
                            if (officeShape.FontBold == MsoTriState.msoTrue)
                            {
                                isBold = true;
                            }
                            if (officeShape.FontItalic == MsoTriState.msoTrue)
                            {
                                isItalic = true;
                            }
                            labelSize = officeShape.FontSize;
                        }


                        continue;
                }
            }
            var settings = new PuSerieSettings
            {
                Name = serieVm.Serie.Name,
                IsBold = isBold,
                IsItalic = isItalic,
                LabelSize = labelSize,
                FillColor = fillColor,
                LabelColor = seriesColor2
            };
            return settings;
        }

        /// <summary>
        /// Builds the series list for the settings pane from the legend text shapes. Each entry's
        /// colors come from its swatch and its data labels, matched by series Id.
        /// </summary>
        private void InitializeSeries(MekkoChartSettings mekkoChartSettings, OfficeShape shape)
        {
            List<PuSerieViewModel> series = new List<PuSerieViewModel>();
            foreach (OfficeShape officeShape in shape.GroupItems)
            {
                switch (officeShape.Name)
                {
                    case "POWER_USER_MEKKO_CHART_SERIE_SHAPE":
                        var serieAlternativeText = officeShape.AlternativeText;
                        // The name is taken from the shape through GetSerieName, replacing the
                        // name stored in the alternative text.
                        var serie = new PuSerieViewModel { Serie = serieAlternativeText.Deserialize<PuSerie>() };
                        serie.Serie.Name = ChartManager.GetSerieName(officeShape);
                        serie.FillColor = GetSerieFillColor(shape, serie);
                        serie.LabelColor = GetSerieLabelColor(shape, serie);
                        series.Add(serie);
                        break;
                }

            }
            // With at least one series, the first one is preselected and its colors are offered as
            // the current ones. An empty list leaves those fields unchanged.
            if (series.Count > 0)
            {
                mekkoChartSettings.CurrentSeriesIndex = 0;
                mekkoChartSettings.NewHexaColor = series[0].FillColor.PuColor.HexaColor;
                mekkoChartSettings.NewHexaColor2 = series[0].LabelColor.PuColor.HexaColor;

            }
            mekkoChartSettings.Series = series;
        }

        /// <summary>
        /// Returns the fill of the legend swatch whose series Id matches, or white when none
        /// matches.
        /// </summary>
        private static PuColorViewModel GetSerieFillColor(OfficeShape shape, PuSerieViewModel serieVm)
        {
            foreach (OfficeShape officeShape in shape.GroupItems)
            {
                switch (officeShape.Name)
                {
                    case "POWER_USER_MEKKO_CHART_SERIE_COLOR_SHAPE":
                        var serieAlternativeText = officeShape.AlternativeText;
                        var serie = new PuSerieViewModel { Serie = serieAlternativeText.Deserialize<PuSerie>() };
                        if (serieVm.Serie.Id == serie.Serie.Id)
                        {
                            return new PuColorViewModel(officeShape.FillForeColor);
                        }
                        break;
                }

            }
            return new PuColorViewModel(ColorHelper.WHITE_COLOR);
        }

        /// <summary>
        /// Returns the font color of the first data label whose stored series Id matches, or black
        /// when none matches.
        /// </summary>
        private static PuColorViewModel GetSerieLabelColor(OfficeShape shape, PuSerieViewModel serieVm)
        {
            foreach (OfficeShape officeShape in shape.GroupItems)
            {
                switch (officeShape.Name)
                {
                    case "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE":
                        var serieAlternativeText = officeShape.AlternativeText;
                        var serie = new PuSerieViewModel { Serie = serieAlternativeText.Deserialize<PuSeries>().Serie1 };
                        if (serieVm.Serie.Id == serie.Serie.Id)
                        {
                            return new PuColorViewModel(officeShape.FontFillForeColor);
                        }
                        break;
                }

            }
            return new PuColorViewModel(ColorHelper.BLACK_COLOR);
        }

        /// <summary>
        /// Hides the base InitializeChart. Number formats run before totals because
        /// InitializeTotals rebuilds value and percentage strings from the decimal settings
        /// recovered here.
        /// </summary>
        private new void InitializeChart(MekkoChartSettings mekkoChartSettings, OfficeShape shape)
        {
            InitializeTitle(mekkoChartSettings, shape);
            InitializeBorders(mekkoChartSettings, shape);
            InitializeNumberFormats(mekkoChartSettings, shape);
            InitializeTotals(mekkoChartSettings, shape);
            InitializeLegendMargin(mekkoChartSettings, shape);
        }

        /// <summary>
        /// Recovers the decimal places and thousands separator from existing labels. The decimal
        /// settings only ever rise to the most decimals seen in any data label, capped at
        /// MAX_DECIMALS.
        /// </summary>
        private void InitializeNumberFormats(MekkoChartSettings mekkoChartSettings, OfficeShape shape)
        {
            foreach (OfficeShape officeShape in shape.GroupItems)
            {
                TryInitializeThousandsSeparator(mekkoChartSettings, officeShape);
                switch (officeShape.Name)
                {
                    case "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE":
                        var dataLabelText = officeShape.Text;
                        var value = ChartManager.GetDataLabelValue(dataLabelText);
                        var percentage = ChartManager.GetDataLabelPercentage(dataLabelText);
                        var decimalsValues = value.GetDecimalsCount();
                        var decimalsPercentage = percentage.GetDecimalsCount();

                        // A label value with 3 decimals raises a setting of 2 to 3, while 11
                        // decimals is capped at 9. A lower count never lowers the setting.
                        if (decimalsValues > mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues)
                        {
                            if (decimalsValues <= MAX_DECIMALS)
                            {
                                mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues = decimalsValues;
                            }
                            else
                            {
                                mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues = MAX_DECIMALS;
                            }

                        }
                        if (decimalsPercentage > mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage)
                        {
                            if (decimalsPercentage <= MAX_DECIMALS)
                            {
                                mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = decimalsPercentage;
                            }
                            else
                            {
                                mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = MAX_DECIMALS;
                            }
                        }
                        continue;
                }
            }
        }

        /// <summary>
        /// Works out which totals options are shown by reading each part's text. Each flag is set
        /// again for every shape of its kind, so the last shape of that kind decides it.
        /// </summary>
        private void InitializeTotals(MekkoChartSettings mekkoChartSettings, OfficeShape shape)
        {
            foreach (OfficeShape officeShape in shape.GroupItems)
            {
                TryInitializeChartValuesNumber(mekkoChartSettings, officeShape);
                var alternativeText = officeShape.AlternativeText;
                var text = officeShape.Text;
                switch (officeShape.Name)
                {
                    case "POWER_USER_MEKKO_CHART_SERIE_SHAPE":
                        // Legend text without a colon shows only the name, so both value and
                        // percentage are off.
                        if (!text.Contains(":"))
                        {
                            mekkoChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = false;
                            mekkoChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = false;
                            continue;
                        }
                        var serie = alternativeText.Deserialize<PuSerie>();
                        var weightValue = ChartManager.GetWeightValue(serie, mekkoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues);
                        // The value option counts as shown when the weight, formatted with the
                        // current separator and decimals, appears in the text.
                        mekkoChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = text.Contains(weightValue);
                        var percentageValue = ChartManager.GetPercentageValue(serie, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                        mekkoChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = text.Contains(percentageValue);
                        continue;
                    case "POWER_USER_MEKKO_CHART_MARKET_SHAPE":
                        // A category label without a line break holds only the name, so both
                        // category options are off.
                        if (!text.Contains("\n"))
                        {
                            mekkoChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked = false;
                            mekkoChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked = false;
                            continue;
                        }
                        var category = alternativeText.Deserialize<PuSerie>();
                        var weightValue2 = ChartManager.GetWeightValue(category, mekkoChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsValues);
                        mekkoChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked = text.Contains(weightValue2);
                        var percentageValue2 = ChartManager.GetPercentageValue(category, mekkoChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                        mekkoChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked = text.Contains(percentageValue2);
                        continue;
                    case "POWER_USER_MEKKO_CHART_DATA_LABELS_SHAPE":
                        mekkoChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked = ChartManager.HasDataLabelValue(text);
                        mekkoChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked = ChartManager.HasDataLabelPercentage(text);
                        continue;
                }
            }
        }

        /// <summary>
        /// Recovers the legend margins that CreateSerieShapes applied, from the positions of the
        /// swatches and data rectangles.
        /// </summary>
        private void InitializeLegendMargin(MekkoChartSettings mekkoChartSettings, OfficeShape shape)
        {
            float left = 0;
            float top = 0;
            float maxLeft = 0;
            float maxTop = 0;
            foreach (OfficeShape officeShape in shape.GroupItems)
            {
                switch (officeShape.Name)
                {
                    case "POWER_USER_MEKKO_CHART_SERIE_COLOR_SHAPE":
                        left = officeShape.Left;
                        // Top starts at 0, so Min keeps it at 0 for positive tops. The zero check
                        // then takes each swatch's top, leaving top at the last swatch's top. Left
                        // likewise ends at the last swatch's left.
                        top = Math.Min(top, officeShape.Top);
                        if (top.AreEquals(0))
                        {
                            top = officeShape.Top;
                        }
                        continue;
                    case "POWER_USER_MEKKO_CHART_DATA_SHAPE":
                        // maxLeft becomes the rightmost edge of all data rectangles. maxTop
                        // follows the same zero-start pattern as top, so it ends at the last data
                        // rectangle's top.
                        maxLeft = Math.Max(maxLeft, officeShape.Left + officeShape.Width);
                        maxTop = Math.Min(maxTop, officeShape.Top);
                        if (maxTop.AreEquals(0))
                        {
                            maxTop = officeShape.Top;
                        }
                        continue;
                }
            }
            // Inverts the legend left position, which is plot right + DEFAULT_LEGEND_MARGIN +
            // margin. A swatch at 760 with a plot ending at 740 gives 760 − 20 − 740 = 0.
            mekkoChartSettings.ExcelChartLegendLeftMargin = left - DEFAULT_LEGEND_MARGIN - maxLeft;
            // Inverts the legend top position, which is data top − margin. A data top of 115 with
            // a legend top of 105 gives a margin of 10.
            mekkoChartSettings.ExcelChartLegendTopMargin = maxTop - top;
        }
    }
}
