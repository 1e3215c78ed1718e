/*
 * Draws a waterfall chart on an Excel worksheet out of separate rectangles, text boxes and
 * connector lines, and reads those shapes back into settings when the chart is edited. CreateChart
 * reads the selected range and computes the running totals across columns. It scales bar heights
 * so the larger of the highest and lowest running total spans 200 points, then walks the columns
 * left to right, stacking one bar per row and hanging each column off the previous column's stack.
 * After the bars it adds the axis, legend, total text box and background, groups every selected
 * shape, and stores serialized series, category and range data in the AlternativeText of each
 * shape. The Initialize* and Get*Infos methods find shapes by their fixed names and parse that
 * text back into settings, and RefreshCharts rebuilds each chart it finds. DataHeightMax,
 * DataHeightMin and _maxSerieWidth are static state written during one build and read by the
 * helpers called later in the same build.
 */
namespace ZalbeVik.Model.Waterfall
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Excel = Microsoft.Office.Interop.Excel;
    using Microsoft.Office.Core;
    using PowerUser.Model;
    using PowerUser.Model.Charts;
    using PowerUser.Model.Charts.Waterfall;
    using PowerUser.Model.Excel;
    using PowerUser.Model.Office;
    using PowerUser.Model.TaskPane;
    using PowerUser.ViewModels;
    using PowerUser.ViewModels.Charts;
    using ZalbeVik.Model.Charts;
    using ZalbeVik.Model.Helpers;
    using ZalbeVik.Model.TaskPanes;
    using PuCommon.Properties;
    using PuCommon.Model;
    using PuCommon.Model.Notifications;
    using PuCommon.Model.Enums;
    using PuCommon.Model.FeatureUsages;
    using PuCommon.Model.Helpers;

    /// <summary>
    /// Waterfall chart manager for Excel; every shape it creates gets a fixed name, and the
    /// Is*Shape overrides classify shapes by those names alone.
    /// </summary>
    internal class WaterfallManagerExcel : ChartManagerExcel
    {
        #region Attributes

        #region Singleton

        /// <summary>
        /// Volatile, so another thread reading the field outside the lock never sees a reference to
        /// an instance that is not fully built yet.
        /// </summary>
        private static volatile WaterfallManagerExcel _instance;
        /// <summary>
        /// Guards the first creation of the singleton.
        /// </summary>
        private static readonly object Lock = new object();

        /// <summary>
        /// Private, so Instance is the only way to obtain the manager.
        /// </summary>
        private WaterfallManagerExcel()
        {
        }

        #region Properties

        public static WaterfallManagerExcel Instance
        {
            get
            {
                // The first check skips the lock once the instance exists, so most calls take no
                // lock.
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        // Checked again inside the lock: two threads that both passed the outer
                        // check would otherwise each create an instance.
                        if (_instance == null)
                            _instance = new WaterfallManagerExcel();
                    }
                }

                return _instance;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Compute the size of the waterfall shape and its parts
        /// </summary>
        private const float CATEGORY_LABEL_HEIGHT = 10;
        /// <summary>
        /// Gap in points used to offset the data labels, the category totals and the category name
        /// boxes from the bars.
        /// </summary>
        private const float CATEGORY_LABEL_MARGIN = 5;
        /// <summary>
        /// 15 points: the band reserved above the plot for the total text box, and the height of
        /// each category name box.
        /// </summary>
        private const float CATEGORY_HEIGHT = CATEGORY_LABEL_HEIGHT + CATEGORY_LABEL_MARGIN;
        /// <summary>
        /// Horizontal gap between the right end of the axis and the legend, and the top offset of a
        /// new chart from the selection.
        /// </summary>
        private const float DEFAULT_LEGEND_MARGIN = 20;
        /// <summary>
        /// Width of a legend color square, used only to size the total text box so that it spans
        /// the plot and the legend.
        /// </summary>
        private const float SERIE_COLOR_WIDTH = 15;
        /// <summary>
        /// Width of the widest legend label measured so far; as a static field its value carries
        /// from one call to the next.
        /// </summary>
        private static float _maxSerieWidth = 0;
        /// <summary>
        /// Height in points of the part of the plot above the baseline, recomputed at the start of
        /// each build.
        /// </summary>
        private static float DataHeightMax { get; set; }
        /// <summary>
        /// Height in points of the part of the plot below the baseline, recomputed at the start of
        /// each build.
        /// </summary>
        private static float DataHeightMin { get; set; }
        /// <summary>
        /// Total plot width, three times the total plot height; for example 200 above and 100 below
        /// gives 900 points.
        /// </summary>
        private static float DataWidthMax { get { return (DataHeightMax + DataHeightMin) * 3; } }

        /// <summary>
        /// The thickness applied to the border of the shape displaying the value of a data bar
        /// </summary>
        private const int DATA_LABEL_LINE_WEIGHT_MARGIN = 1;

        /// <summary>
        /// Upper limit on the decimal counts that InitializeNumberFormats infers from existing
        /// label text.
        /// </summary>
        private const int MAX_DECIMALS = 9;

        /// <summary>
        /// Sets the stacking order inside a column. With the value true, all-positive columns visit
        /// the rows from last to first and other columns visit them in sheet order.
        /// </summary>
        private static readonly bool FromFirstSerieToLast = true;

        public override ChartType ChartType
        {
            get { return ChartType.Waterfall; }
        }

        /// <summary>
        /// Public, static and assignable, so any code can replace the title string.
        /// </summary>
        public static string TaskPaneTitle = Translations.WATERFALL_CHART;
        protected override TaskPaneEnum ChartTaskPaneEnum
        {
            get { return TaskPaneEnum.Waterfall; }
        }

        /// <summary>
        /// Name given to the grouped chart; RefreshCharts also passes it to
        /// GetShapesWithAlternativeText to find the charts to rebuild.
        /// </summary>
        public override string ChartShapeName
        {
            get { return "POWER_USER_WATER_FALL_CHART"; }
        }

        /// <summary>
        /// Name of the text box that shows the chart title and total, created by CreateTotalShape.
        /// </summary>
        public override string TotalChartShapeName
        {
            get { return "POWER_USER_WATER_FALL_CHART_TOTAL_SHAPE"; }
        }

        /// <summary>
        /// Legend color squares and data bars are exactly the shapes that get SetShapeBorder in
        /// this class.
        /// </summary>
        public override bool IsBorderShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_WATER_FALL_CHART_SERIE_COLOR_SHAPE":
                case "POWER_USER_WATER_FALL_CHART_DATA_SHAPE":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only the stacked value bars count as data shapes.
        /// </summary>
        protected override bool IsDataShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_WATER_FALL_CHART_DATA_SHAPE":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Both the value labels inside the bars and the category total labels above each stack
        /// count as data labels.
        /// </summary>
        protected override bool IsDataLabelShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE":
                case "POWER_USER_WATER_FALL_CHART_CATEGORY_LABEL_SHAPE":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Always false: the legend name boxes are classified as legend shapes, so nothing in this
        /// chart counts as a serie shape.
        /// </summary>
        protected override bool IsSerieShape(string shapeName)
        {
            return false;
        }

        /// <summary>
        /// The category name boxes drawn under each column.
        /// </summary>
        protected override bool IsCategoryShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_WATER_FALL_CHART_CATEGORY_SHAPE":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Each legend entry is a color square plus a name box, and both count as legend shapes.
        /// </summary>
        protected override bool IsLegendShape(string shapeName)
        {
            switch (shapeName)
            {
                case "POWER_USER_WATER_FALL_CHART_SERIE_COLOR_SHAPE":
                case "POWER_USER_WATER_FALL_CHART_SERIE_SHAPE":
                    return true;
            }

            return false;
        }

        #endregion

        #region Public method

        /// <summary>
        /// Creates a new chart given a range selected by the user
        /// </summary>
        public override void CreateChart()
        {
            // A null range ends creation before any shape is made.
            PuRange selectedRange = SelectRange(ChartManager.SelectDataSourcePrompt, RangeSelectionTitle, "");
            if (selectedRange == null)
                return;

            // Creating makes the build show the help notification at the end. The chart is placed
            // 40 points to the right of the selection and DEFAULT_LEGEND_MARGIN below its top.
            WaterfallChartSettings waterfallChartSettings = new WaterfallChartSettings
            {
                Creating = true,
                ShouldRefreshPane = true,
                Left = selectedRange.Left + selectedRange.Width + 40,
                Top = selectedRange.Top + DEFAULT_LEGEND_MARGIN,
            };

            // The data and the chart both go on the active sheet, so the same name is passed
            // twice.
            string sheetName = ConstantsExcel.Instance.ActiveSheet.Name;
            CreateChart(waterfallChartSettings, sheetName, sheetName, selectedRange);
        }

        /// <summary>
        /// Create a waterfall chart with the parametered settings values
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="puAddressDatas">The address of the data to use to create the chart</param>
        /// <param name="dataSheetName">The name of the sheet containing data</param>
        /// <param name="chartSheetName">The name of the sheet where to put the chart</param>
        /// <param name="excelChartSettings">The settings to use to create the chart</param>
        /// <returns>True if the creation was successful and false otherwise</returns>
        protected override bool CreateChart<T>(PuAddress puAddressDatas, string dataSheetName, string chartSheetName, T excelChartSettings)
        {
            // try/finally puts ScreenUpdating back on whichever early return or exception ends the
            // build.
            try
            {
                // Only waterfall settings carry the category and connector options used below; any
                // other settings type is logged and refused.
                WaterfallChartSettings waterfallChartSettings = excelChartSettings as WaterfallChartSettings;
                if (waterfallChartSettings == null)
                {
                    LogHelper.Warning("An error occurred while creating the " + ChartName + " chart");
                    return false;
                }

                // The chart is assembled by adding each new shape to the selection and grouping
                // whatever is selected, so any shape already selected would be grouped into the
                // chart.
                WorksheetManager.Instance.UnSelectShapes();


                //Position the chart near the top of the data address
                float picTop = waterfallChartSettings.Top + CATEGORY_HEIGHT;
                // picTop sits CATEGORY_HEIGHT below settings.Top, because CreateTotalShape later
                // puts the title and total text box at settings.Top itself.
                float picLeft = waterfallChartSettings.Left;
                // The sheet is looked up by name, and the `as` cast yields null for a sheet that
                // is not a worksheet, which ends the build.
                Excel.Worksheet worksheet = ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[chartSheetName] as Excel.Worksheet;
                if (worksheet == null)
                    return false;

                Excel.Worksheet dataWorksheet = ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[dataSheetName] as Excel.Worksheet;
                if (dataWorksheet == null)
                    return false;

                // Screen updates are turned off while many shapes are created, and Calculate runs
                // so every cell value read below is current.
                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                ConstantsExcel.Instance.Application.Calculate();
                // The grand total over the whole range; each data label's percentage is its cell
                // value divided by it.
                double totalWeight = puAddressDatas.GetTotalWeight();

                //Check if the absolute of the average curve is equal to zero or near to zero
                if (!IsDataAreaValid(puAddressDatas))
                {
                    // The build stops with a warning notification when IsDataAreaValid rejects the
                    // range.
                    NotificationManager.AddNotification(new LeftPositionNotification(Translations.NOTIFICATION_TEXT_THE_DATA_AREA_IS_NOT_VALID, Translations.NOTIFICATION_TITLE_THE_DATA_AREA_IS_NOT_VALID, NotificationType.WARNING, 7));
                    return false;
                }

                // One PuSerie per data row and one PuCategory per data column, both indexed by
                // offset from the range's first row or first column.
                List<PuSerie> series = new List<PuSerie>();
                FillSeries(dataSheetName, puAddressDatas, series, true);

                List<PuCategory> categories = new List<PuCategory>();
                FillCategories(dataSheetName, puAddressDatas, categories, true);

                //Create the market categories
                FillCategories(categories, waterfallChartSettings.Categories.Select(p => p.Category).ToList());

                // Both curve values skip total columns, so the IsTotal flags copied from the
                // settings just above must be set before these calls.
                float maxCurveValue = GetMaxCurveValue(puAddressDatas, categories);
                float minCurveValue = GetMinCurveValue(puAddressDatas, categories);

                // Scaling: the larger of |max| and |min| gets 200 points and the other side is
                // scaled to match. For example, max 300 and min -100 give 200 points above and
                // 66.7 below, and an all-positive range gives min 0, so nothing is reserved below
                // the baseline.
                if (Helper.AreEquals(maxCurveValue, minCurveValue))
                {
                    DataHeightMax = 200;
                    DataHeightMin = 200;
                }
                else if (System.Math.Abs(maxCurveValue) > System.Math.Abs(minCurveValue))    //If abs(max) > abs (min), waterfall upper bar = 200
                {
                    DataHeightMax = 200;
                    // maxCurveValue is positive here, because GetMaxCurveValue never returns less
                    // than 0 and its absolute value is the larger one.
                    DataHeightMin = System.Math.Abs(minCurveValue) * 200 / maxCurveValue;
                }
                else                                                                        //If abs(max) < abs (min), waterfall lower bar = 200
                {
                    // Here minCurveValue is negative; for example, max 50 and min -200 give
                    // DataHeightMax = 50 * 200 / 200 = 50 points.
                    DataHeightMax = System.Math.Abs(maxCurveValue) * 200 / System.Math.Abs(minCurveValue);
                    DataHeightMin = 200;
                }

                //Select the first cell left to the first cell of the address
                string cellName = $"{PuRange.ColumnIndexToColumnLetter(puAddressDatas.StartColumn - 1)}{puAddressDatas.StartRow - 1}";

                //Get the index of the first row of the data address
                int rowIndexMax = puAddressDatas.StartRow + puAddressDatas.Rows - 1;
                //Get the index of the first column of the data address

                int colIndexMax = puAddressDatas.StartColumn + puAddressDatas.Columns - 1;
                //Initialize a new top position - Starting top position + DataHeightMax
                float dataTopPosition = picTop + DataHeightMax + CATEGORY_LABEL_HEIGHT;
                //Initialize the height of the legend series
                float seriesLabelHeight = 0;
                //Initialize the data width
                float dataWidth = DataWidthMax / (puAddressDatas.Columns + 1 + puAddressDatas.Columns + 1 - 1);
                // Bars and gaps share one width: dataWidth is DataWidthMax / (2 * Columns + 1), so
                // 3 columns over 800 points give about 114 points each. The baseline,
                // dataTopPosition, sits DataHeightMax plus one label height below picTop.
                float dataMargin = dataWidth;

                // These arrays are sized to the largest sheet index plus one, so they are indexed
                // directly by sheet row and column numbers rather than by offsets into the range.
                double[] valuesPerRow = new double[rowIndexMax + 1];
                double[] valuesPerColumns = new double[colIndexMax + 1];
                int[] colIndexes = new int[colIndexMax + 1];
                //Compute the total sum per row
                for (int i = puAddressDatas.StartRow; i <= rowIndexMax; i++)
                {
                    //Select all cells of the row i within the selected range -> [with option xlByColumns]
                    int firstRow = dataWorksheet.Cells.Find("*",
                        dataWorksheet.Range[cellName],
                        Type.Missing,
                        Type.Missing,
                        Excel.XlSearchOrder.xlByColumns,
                        Excel.XlSearchDirection.xlPrevious, Type.Missing, Type.Missing, Type.Missing).Column; // Last cell with value

                    // The row sum runs from the range's first column to the column returned by the
                    // backward Find on "*" started from the cell above and left of the range;
                    // despite its name, firstRow holds that column number.
                    valuesPerRow[i] = ConstantsExcel.Instance.Application.WorksheetFunction
                     .Sum(ConstantsExcel.Instance.Application.Range[
                     PuRange.ColumnIndexToColumnLetter(puAddressDatas.StartColumn) + i + ":" + PuRange.ColumnIndexToColumnLetter(firstRow) + i]);
                }

                //Compute the total sum per column
                for (int i = puAddressDatas.StartColumn; i <= colIndexMax; i++)
                {
                    //Select all columns of the column i within the selected range .
                    valuesPerColumns[i] = ConstantsExcel.Instance.Application.WorksheetFunction.Sum(ConstantsExcel.Instance.Application.Range[PuRange.ColumnIndexToColumnLetter(i) + puAddressDatas.StartRow + ":" + PuRange.ColumnIndexToColumnLetter(i) + colIndexMax]);
                    // End(xlUp) from the sheet's last row finds the last non-empty row in column
                    // i.
                    colIndexes[i] = dataWorksheet.Cells[ConstantsExcel.Instance.Application.ActiveSheet.Rows.Count, i].End[Excel.XlDirection.xlUp].Row;
                }

                // Maps "row-column" (sheet indexes) to the bar drawn for that cell; GetShape
                // builds the same key format to read it back.
                Dictionary<string, OfficeShape> puShapes = new Dictionary<string, OfficeShape>();
                // The last bar drawn in the previous column; its right edge sets the left position
                // of the next column.
                OfficeShape previousDataShape = null;
                // previousShapes holds the bars of the latest non-total column, which the next
                // column stacks on. previousNegativeShapes holds the bars of the latest total
                // column, which are used only to draw connectors.
                List<OfficeShape> previousShapes = new List<OfficeShape>();
                List<OfficeShape> previousNegativeShapes = new List<OfficeShape>();
                // Whether the latest non-total column had only positive values. That decides
                // whether the next column starts from that column's highest top or from its lowest
                // bottom.
                bool previousIsPositive = true;
                // True when the column just drawn was a total column, since it is assigned from
                // isTotal at the end of each column.
                bool previousTotalIsPositive = false;
                // Running sum of the non-total columns so far. previousColumnValue keeps the same
                // sum as it was before the current column was added.
                double previousTotalValue = 0;
                double previousColumnValue = 0;
                // firstShape and firstCell are the first bar drawn in the first column, which sits
                // on the baseline and places the axis. lastShape is the first bar drawn in the
                // last column and gives the axis its right end.
                OfficeShape firstShape = null;
                PuCell firstCell = null;
                OfficeShape lastShape = null;

                //Iterate over the data columns
                for (int j = puAddressDatas.StartColumn; j <= colIndexMax; j++)
                {
                    // Assumes the categories list has exactly one entry per column of the range.
                    PuCategory marketSerie = categories[j - puAddressDatas.StartColumn];
                    // Settings categories are matched by name, so when two columns share a name
                    // both take the first matching view model.
                    PuCategoryViewModel marketSeriesVm = waterfallChartSettings.Categories.FirstOrDefault(c => c.Category.Name == marketSerie.Name);
                    // A column is drawn as a total only if it is flagged and an earlier non-total
                    // column exists to total up. A flagged first column is therefore drawn as
                    // ordinary data, just as the curve functions never skip the first column.
                    bool isTotal = marketSeriesVm != null && marketSeriesVm.Category.IsTotal && previousShapes.Count > 0;
                    // The flag is written back so that the category label and category name shapes
                    // serialize the flag actually used for drawing.
                    marketSerie.IsTotal = isTotal;

                    // A total column's value is the running sum itself, so it is not added to that
                    // sum a second time.
                    if (!marketSerie.IsTotal)
                    {
                        previousColumnValue = previousTotalValue;
                        previousTotalValue += puAddressDatas.GetColumnWeight(j);
                    }

                    // The first column starts half a gap to the right of the chart's left edge.
                    float categoryLeft = picLeft + dataMargin / 2;

                    if (j > puAddressDatas.StartColumn)
                    {
                        // Logs and skips the column when there is no earlier bar to place it
                        // after.
                        if (previousDataShape == null)
                        {
                            LogHelper.Warning("Previous form should not be null");
                            continue;
                        }

                        // Each column starts one gap after the previous bar's right edge; for
                        // example, left 10, width 100 and gap 100 give 210.
                        categoryLeft = previousDataShape.Left + previousDataShape.Width + dataMargin;
                    }

                    List<OfficeShape> currentShapes = new List<OfficeShape>();
                    // All-positive columns grow upward from their starting level, and any other
                    // column grows downward.
                    bool allSeriesArePositive = puAddressDatas.IsAllSeriesPositive(j);
                    OfficeShape currentDataShape = null;
                    //Iterate over the cell values
                    for (int i = puAddressDatas.StartRow; i <= rowIndexMax; i++)
                    {
                        // The category total label is created after the last bar of the column,
                        // once the whole stack exists.
                        bool isLast = i == rowIndexMax;
                        int dataRowIndex;
                        if (allSeriesArePositive)
                        {
                            // Reversed order for positive columns: with StartRow 2 and rowIndexMax
                            // 4, i = 2, 3, 4 visits rows 4, 3, 2, so the last row is drawn first
                            // and sits lowest.
                            if (FromFirstSerieToLast)
                                dataRowIndex = rowIndexMax + puAddressDatas.StartRow - i;
                            else
                                dataRowIndex = i;
                        }
                        else
                        {
                            if (FromFirstSerieToLast)
                                dataRowIndex = i;
                            else
                                dataRowIndex = rowIndexMax + puAddressDatas.StartRow - i;
                        }

                        // Reads the cell at the visited row, not at the loop counter.
                        PuCell puCell = new PuCell(ConstantsExcel.Instance.Application, dataSheetName, dataRowIndex, j);
                        // The series list is indexed by the row's offset from the range's first
                        // row.
                        PuSerie puSerieInfo = series[dataRowIndex - puAddressDatas.StartRow];

                        // Height is proportional to the value over the full plot height. With 200
                        // above, 66.7 below, |max| 300 and |min| 100, a value of 150 gets 266.7 *
                        // 150 / 400 = 100 points.
                        float dataHeight = (DataHeightMax + DataHeightMin) * (float)Math.Abs(puCell.Value) / (Math.Abs(maxCurveValue) + Math.Abs(minCurveValue));
                        float dataTop;
                        // The default position sits against the baseline: above it for positive
                        // values, below it otherwise. The branches below replace it when the bar
                        // stacks on other bars.
                        if (puCell.Value > 0)
                            dataTop = dataTopPosition - dataHeight;
                        else
                            dataTop = dataTopPosition;

                        // A total bar spans from the baseline to the edge of the previous stack,
                        // and each cell takes its share of that span according to its part of the
                        // category's Value.
                        if (isTotal)
                        {
                            // Top grows downward in Excel, so the smallest Top is the highest bar,
                            // and the greatest Top + Height is the lowest bottom edge.
                            OfficeShape totalTop = previousShapes.Aggregate((i1, i2) => i1.Top < i2.Top ? i1 : i2);
                            OfficeShape totalLowest = previousShapes.Aggregate((i1, i2) => i1.Top + i1.Height > i2.Top + i2.Height ? i1 : i2);
                            if (previousIsPositive)
                            {
                                // For example, baseline 300 and previous top 100 give a 200-point
                                // span; a cell worth 30 of a category Value of 120 gets 50 points.
                                dataHeight = Math.Abs(dataTopPosition - totalTop.Top) * ((float)Math.Abs(puCell.Value) / (float)Math.Abs(marketSerie.Value));
                            }
                            else
                            {
                                dataHeight = Math.Abs(dataTopPosition - (totalLowest.Top + totalLowest.Height)) * ((float)Math.Abs(puCell.Value) / (float)Math.Abs(marketSerie.Value));
                            }

                            // Later rows of a total column stack upward from the highest bar
                            // already in this column.
                            if (currentShapes.Count > 0)
                            {
                                OfficeShape currentTopestShape = currentShapes.Aggregate((i1, i2) => i1.Top < i2.Top ? i1 : i2);
                                dataTop = currentTopestShape.Top - dataHeight;
                            }
                            else
                            {
                                // The first bar of a total column ends at the bottom of the
                                // chart's first bar when the running sum is not negative, and
                                // otherwise at the lowest bottom edge of the previous stack.
                                if (previousTotalValue >= 0)
                                {
                                    dataTop = firstShape.Top + firstShape.Height - dataHeight;
                                }
                                else
                                {
                                    dataTop = totalLowest.Top + totalLowest.Height - dataHeight;
                                }
                            }
                            // The connector's direction comes from whether the running sum is
                            // above zero, and it starts from the previous stack's top or bottom.
                            TryCreateConnector(puAddressDatas, waterfallChartSettings, dataRowIndex, rowIndexMax, previousShapes, previousTotalValue >
                                0, previousIsPositive, totalTop, totalLowest, worksheet, categoryLeft, previousTotalIsPositive);
                        }
                        else
                        {
                            // The row drawn first in a non-total column hangs off the previous
                            // column's stack: a column never starts from the baseline once an
                            // earlier non-total column exists.
                            if (IsExtrem(puAddressDatas, dataRowIndex, allSeriesArePositive, rowIndexMax) && previousShapes.Count > 0)
                            {
                                OfficeShape previousShapeTopest = previousShapes.Aggregate((i1, i2) => i1.Top < i2.Top ? i1 : i2);
                                OfficeShape previousShapeLowest = previousShapes.Aggregate((i1, i2) => i1.Top + i1.Height > i2.Top + i2.Height ? i1 : i2);

                                // After a positive column, the running level is that column's
                                // highest top; after a negative one, it is the lowest bottom. A
                                // positive column rests on that level, and a negative one hangs
                                // down from it.
                                if (previousIsPositive)
                                {
                                    if (allSeriesArePositive)
                                    {
                                        // For example, a previous top of 120 and a new bar of 40
                                        // points give a top of 80, so the new bar's bottom meets
                                        // the previous top.
                                        dataTop = previousShapeTopest.Top - dataHeight;
                                    }
                                    else
                                    {
                                        dataTop = previousShapeTopest.Top;
                                    }
                                }
                                else
                                {
                                    if (allSeriesArePositive)
                                    {
                                        dataTop = previousShapeLowest.Top + previousShapeLowest.Height - dataHeight;
                                    }
                                    else
                                    {
                                        dataTop = previousShapeLowest.Top + previousShapeLowest.Height;
                                    }
                                }
                                // After a total column, the bars stack on the last non-total
                                // column but the connector is drawn from the total column's bars;
                                // previousColumnValue > 0 sets which edge of those bars the
                                // connector leaves from.
                                if (previousTotalIsPositive)
                                {
                                    OfficeShape totalTop = previousNegativeShapes.Aggregate((i1, i2) => i1.Top < i2.Top ? i1 : i2);
                                    OfficeShape totalLowest = previousNegativeShapes.Aggregate((i1, i2) => i1.Top + i1.Height > i2.Top + i2.Height ? i1 : i2);
                                    TryCreateConnector(puAddressDatas, waterfallChartSettings, dataRowIndex, rowIndexMax, previousNegativeShapes, allSeriesArePositive, previousColumnValue > 0,
                                                       totalTop, totalLowest, worksheet, categoryLeft, previousTotalIsPositive);
                                }
                                else
                                {
                                    // Otherwise the connector links the previous column's stack
                                    // edge to this column.
                                    TryCreateConnector(puAddressDatas, waterfallChartSettings, dataRowIndex, rowIndexMax, previousShapes, allSeriesArePositive, previousIsPositive,
                                                       previousShapeTopest, previousShapeLowest, worksheet, categoryLeft, previousTotalIsPositive);
                                }
                            }
                            else if (currentShapes.Count > 0)
                            {

                                // Later bars in the same column extend the stack: a positive
                                // column grows above its highest bar, and any other column grows
                                // below its lowest bar.
                                if (allSeriesArePositive)
                                {
                                    OfficeShape currentShapeTopest = currentShapes.Aggregate((i1, i2) => i1.Top < i2.Top ? i1 : i2);
                                    dataTop = currentShapeTopest.Top - dataHeight;

                                }
                                else
                                {
                                    OfficeShape currentShapeLowest = currentShapes.Aggregate((i1, i2) => i1.Top + i1.Height > i2.Top + i2.Height ? i1 : i2);
                                    dataTop = currentShapeLowest.Top + currentShapeLowest.Height;
                                }
                            }
                        }

                        // dataHeight is not negative here; Math.Abs keeps the shape height
                        // non-negative if it ever were.
                        OfficeShape dataShape = WorksheetManager.Instance.CreateOfficeShape(
                            worksheet,
                            MsoAutoShapeType.msoShapeRectangle,
                            categoryLeft,
                            dataTop,
                            dataWidth,
                            Math.Abs(dataHeight));
                        // All bars in a column share one left edge, so whichever bar is drawn last
                        // serves to place the next column.
                        currentDataShape = dataShape;

                        // Keyed by the visited sheet row, so GetShape(StartRow, j) finds the bar
                        // of the range's first row whatever the drawing order.
                        puShapes[dataRowIndex + "-" + j] = dataShape;
                        // Select(false) adds the shape to the current selection; the final
                        // GroupShapes call groups exactly the shapes selected this way.
                        dataShape.Select(false);
                        dataShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                        dataShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
                        dataShape.LineWeight = 0.25f;
                        SetShapeBorder(waterfallChartSettings, dataShape);
                        dataShape.Name = "POWER_USER_WATER_FALL_CHART_DATA_SHAPE";
                        PuSeries dataSerie = new PuSeries(puSerieInfo, marketSerie);
                        // The bar's AlternativeText stores the serie and category pair, which
                        // GetSerieInfos and GetCategoryInfos later match by Id.
                        dataShape.AlternativeText = dataSerie.Serialize();


                        // The label sits 1 point inside each side of the bar and is centered on
                        // it: its top is the bar's middle minus 5, and its height is 10.
                        OfficeShape dataLabelShape = WorksheetManager.Instance.CreateOfficeShape(
                            worksheet,
                            MsoAutoShapeType.msoShapeRectangle,
                            dataShape.Left + DATA_LABEL_LINE_WEIGHT_MARGIN,
                            dataShape.Top + (dataShape.Height / 2) - CATEGORY_LABEL_MARGIN,
                            dataShape.Width - 2 * DATA_LABEL_LINE_WEIGHT_MARGIN,
                            CATEGORY_LABEL_HEIGHT);

                        dataLabelShape.RemoveMargins();
                        dataLabelShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                        dataLabelShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
                        dataLabelShape.LineVisible = MsoTriState.msoFalse;
                        dataLabelShape.Select(false);

                        dataLabelShape.Name = "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE";
                        // The label gets the serie's Id so that the edit methods can match it to
                        // its legend entry; its percentage is the cell value over the grand total.
                        PuSerie dataLabelSerie = new PuSerie("", puCell.Value, puCell.Value / totalWeight) { Id = series[dataRowIndex - puAddressDatas.StartRow].Id };
                        dataLabelShape.Text = ChartManager.GetDataShapeText(dataLabelSerie.Value,
                                                                            waterfallChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked,
                                                                            waterfallChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
                                                                            waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues,
                                                                            dataLabelSerie.Percentage,
                                                                            waterfallChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked,
                                                                            waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);

                        // The pair is serialized again with the cell value added, so the label
                        // carries more data than the bar serialized earlier.
                        dataSerie.DataSerie = dataLabelSerie;
                        dataLabelShape.AlternativeText = dataSerie.Serialize();

                        //Personalization
                        PuSerieSettings puSerieSettings;
                        // Per-serie settings are looked up by serie name. Without them the bar and
                        // label take the row's default color with white text.
                        if (waterfallChartSettings.SeriesSettings.TryGetValue(puSerieInfo.Name, out puSerieSettings))
                        {
                            dataShape.FillForeColor = puSerieSettings.FillColor;
                            dataLabelShape.FillForeColor = puSerieSettings.FillColor;
                            dataLabelShape.FontFillForeColor = puSerieSettings.LabelColor;
                            dataLabelShape.FontSize = puSerieSettings.LabelSize;
                            dataLabelShape.FontBold = puSerieSettings.IsBold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                            dataLabelShape.FontItalic = puSerieSettings.IsItalic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                        }
                        else
                        {
                            dataShape.FillForeColor = GetDefaultColor(puAddressDatas, dataRowIndex);
                            dataLabelShape.FillForeColor = GetDefaultColor(puAddressDatas, dataRowIndex);
                            dataLabelShape.FontFillForeColor = ColorHelper.WHITE_COLOR;
                        }

                        // Cells whose value fails HasValue get hidden shapes rather than none, so
                        // the column keeps its layout and its keys in puShapes.
                        if (!dataLabelSerie.Value.HasValue())
                        {
                            dataShape.Visible = MsoTriState.msoFalse;
                            dataLabelShape.Visible = MsoTriState.msoFalse;
                        }
                        if (FromFirstSerieToLast)
                        {
                            // Captured only on the first iteration of the first column, so
                            // firstShape is the bar drawn first, which sits on the baseline.
                            if (j == puAddressDatas.StartColumn && i == puAddressDatas.StartRow)
                            {
                                if (firstCell == null)
                                {
                                    firstShape = dataShape;
                                    firstCell = puCell;
                                }
                            }
                        }
                        else
                        {
                            if (firstCell == null)
                            {
                                firstShape = dataShape;
                                firstCell = puCell;
                            }
                        }
                        // The first bar created in the last column; its right edge ends the axis.
                        if (lastShape == null && j == colIndexMax)
                            lastShape = dataShape;

                        currentShapes.Add(dataShape);

                        //Create the category legend
                        if (isLast)
                        {
                            // The category label goes above the highest bar of the finished stack.
                            OfficeShape scrollShape = currentShapes.Aggregate((i1, i2) => i1.Top < i2.Top ? i1 : i2);
                            OfficeShape categoryShape = WorksheetManager.Instance.CreateOfficeShape(worksheet, MsoAutoShapeType.msoShapeRectangle,
                                                                                                    scrollShape.Left, scrollShape.Top,
                                                                                                    scrollShape.Width, CATEGORY_LABEL_HEIGHT);
                            categoryShape.RemoveMargins();
                            categoryShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                            categoryShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
                            categoryShape.LineVisible = MsoTriState.msoFalse;
                            categoryShape.FillForeColor = ColorHelper.WHITE_COLOR;
                            categoryShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
                            categoryShape.Select(false);
                            categoryShape.Name = "POWER_USER_WATER_FALL_CHART_CATEGORY_LABEL_SHAPE";
                            categoryShape.AlternativeText = marketSerie.Serialize();
                            // Shows the category's value but not its percentage, using the current
                            // decimal and separator settings.
                            categoryShape.Text = ChartManager.GetMarketShapeText(marketSerie,
                                false, true,
                                waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues,
                                false,
                                waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage,
                                waterfallChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);

                            //Beware: This top must be modified only after text has been set to the shape so the positionning is done using the real width and height of the shape. Indeed,
                            // the height of the text box with no text is wrong. Also, the AutoSize parameter must be set to true. It sets the shape to fit the text. It should be set to true every
                            // time the data labels are modified
                            categoryShape.Top = scrollShape.Top - (categoryShape.Height + 5);
                            categoryShape.AutoSize = MsoAutoSize.msoAutoSizeTextToFitShape;
                            
                            // Hide the categ label if user deactivated it in settings
                            if (!waterfallChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked)
                            {
                                // The text is cleared but the shape kept; InitializeTotals then
                                // reads the empty text as this option being off.
                                categoryShape.Text = "";
                            }

                            // if there is only one series with values, we hide the categs label
                            int seriesWithValues = puAddressDatas.GetSeriesWithValues(j);
                            // A column with a single series that has a value shows no category
                            // label.
                            categoryShape.Visible = seriesWithValues > 1 ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                        }
                    }

                    // The bar of the range's first row anchors the category name box; if it is
                    // missing the name box is skipped, and this column's bars are not stored as
                    // the base for the next column.
                    OfficeShape shape = GetShape(puShapes, puAddressDatas.StartRow, j);
                    if (shape == null)
                        continue;

                    //Create the category serie label
                    OfficeShape lowestTotalShape = currentShapes.Aggregate((i1, i2) => i1.Top + i1.Height > i2.Top + i2.Height ? i1 : i2);
                    // The name box goes under whichever is lower, the baseline or the bottom of
                    // this column's stack.
                    float scrollPositiveTop = Math.Max(dataTopPosition, lowestTotalShape.Top + lowestTotalShape.Height);
                    // The box is centered under the bar and spans the bar plus one gap, half a gap
                    // on each side.
                    OfficeShape categoryNameShape = WorksheetManager.Instance.CreateOfficeShape(
                        worksheet,
                        MsoAutoShapeType.msoShapeRectangle,
                        shape.Left - dataMargin / 2,
                        scrollPositiveTop + CATEGORY_LABEL_MARGIN,
                        dataWidth + dataMargin,
                        CATEGORY_HEIGHT);
                    categoryNameShape.Select(false);
                    categoryNameShape.VerticalAnchor = MsoVerticalAnchor.msoAnchorTop;
                    categoryNameShape.WordWrap = MsoTriState.msoTrue;
                    categoryNameShape.FontFillForeColor = ColorHelper.BLACK_COLOR;
                    categoryNameShape.ParagraphFormatAlignment = MsoParagraphAlignment.msoAlignCenter;
                    categoryNameShape.FillVisible = MsoTriState.msoFalse;
                    categoryNameShape.LineVisible = MsoTriState.msoFalse;
                    categoryNameShape.Text = marketSerie.Name;
                    categoryNameShape.Name = "POWER_USER_WATER_FALL_CHART_CATEGORY_SHAPE";
                    categoryNameShape.AlternativeText = marketSerie.Serialize();
                    // Tracks the tallest category name box.
                    if (categoryNameShape.Height > seriesLabelHeight)
                    {
                        seriesLabelHeight = categoryNameShape.Height;
                    }
                    // Only non-total columns become the base for the next column; a total column's
                    // bars are kept apart, only for its connector.
                    if (!isTotal)
                    {
                        previousShapes = new List<OfficeShape>();
                        previousShapes.AddRange(currentShapes);
                        previousIsPositive = allSeriesArePositive;
                    }
                    else
                    {
                        previousNegativeShapes = new List<OfficeShape>();
                        previousNegativeShapes.AddRange(currentShapes);
                    }
                    // Tells the next column whether the column just drawn was a total.
                    previousTotalIsPositive = isTotal;
                    previousDataShape = currentDataShape;
                }

                OfficeShape axis;
                float axisTop;
                // The axis runs along the baseline: the bottom of the first bar when its value is
                // positive, otherwise its top.
                if (firstCell.Value > 0)
                    axisTop = firstShape.Top + firstShape.Height;
                else
                    axisTop = firstShape.Top;


                //Create the chart x axis
                axis = WorksheetManager.Instance.CreateConnector(worksheet,
                                                                  MsoConnectorType.msoConnectorStraight,
                                                                  firstShape.Left,
                                                                  axisTop,
                                                                  lastShape.Left + lastShape.Width,
                                                                  axisTop);
                axis.Select(false);
                axis.LineVisible = MsoTriState.msoTrue;
                axis.LineForeColor = ColorHelper.BLACK_COLOR;
                axis.LineWeight = 2;
                axis.Name = "POWER_USER_WATER_FALL_CHART_AXIS";
                // The axis is sent to the back so the bars are drawn over it.
                axis.ZOrder(MsoZOrderCmd.msoSendToBack);

                //ADD Serie label text && Serie color shape
                CreateSerieShapes(waterfallChartSettings, worksheet, puAddressDatas, series, axis);

                // Must run after the legend is built, because the width of the total text box uses
                // _maxSerieWidth measured there.
                CreateTotalShape(waterfallChartSettings, worksheet, puAddressDatas);

                // Created with zero size; it is sized to the grouped chart below.
                CreateBackgroundShape(waterfallChartSettings, worksheet);

                // The chart sheet must be active for the selection-based grouping that follows.
                worksheet.Activate();

                // Groups every shape selected during the build into a single chart shape.
                OfficeShape wholeGroup = WorksheetManager.Instance.GroupShapes(WorksheetManager.Instance.GetSelectedShapes());
                wholeGroup.Name = ChartShapeName;

                // Stores the source range name on the group; RefreshCharts reads it back through
                // GetHistoricalRange to rebuild the chart.
                var chartGroup = new ChartShapeGroup(puAddressDatas.RangeName);
                wholeGroup.AlternativeText = chartGroup.Serialize();

                // Walks the group from its last item to its first; GroupItems is indexed from zero
                // here, hence i - 1. Sending each bar to the back keeps its label in front of it.
                for (int i = wholeGroup.GroupItems.Count; i >= 1; i--)
                {
                    OfficeShape item = wholeGroup.GroupItems[i - 1];
                    if (item.Name == "POWER_USER_WATER_FALL_CHART_DATA_SHAPE")
                    {
                        item.ZOrder(MsoZOrderCmd.msoSendToBack);
                    }
                }
                // The background is stretched to the group's bounds plus 7 points on each side (14
                // in total) and sent to the back after the bars, so it is behind everything.
                for (int i = wholeGroup.GroupItems.Count; i >= 1; i--)
                {
                    OfficeShape item = wholeGroup.GroupItems[i - 1];
                    if (item.Name == "POWER_USER_WATER_FALL_CHART_BACKGROUND_SHAPE")
                    {
                        item.Width = wholeGroup.Width + 14;
                        item.Height = wholeGroup.Height + 14;
                        item.Left = wholeGroup.Left - 2 - 5;
                        item.Top = wholeGroup.Top - 2 - 5;
                        item.ZOrder(MsoZOrderCmd.msoSendToBack);
                    }
                }

                // Select(true) replaces the selection with the finished group.
                wholeGroup.Select(true);

                if (waterfallChartSettings.Creating)
                {
                    NotificationManager.AddNotification(new LeftPositionNotification(Translations.NOTIFICATION_TEXT_A_WATERFALL_CHART_WAS_CREATED_RIGHT_CLICK_IT_AND_SELECT_EDIT_WATERFALL_CHART_TO_CUSTOMIZE_IT, Translations.NOTIFICATION_TITLE_A_WATERFALL_CHART_WAS_CREATED_RIGHT_CLICK_IT_AND_SELECT_EDIT_WATERFALL_CHART_TO_CUSTOMIZE_IT, NotificationType.INFO, 7));
                }

                // Counts one use of the create-or-update feature for each successful build.
                FeatureUsageManager.Update("EXCEL.WATERFALL_CHART.CREATE_UPDATE", 1);

                return true;
            }
            finally
            {
                // Restores screen updating whether the build succeeded, returned early or threw.
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Check if the shape (data or total) should be at the end of the shape's addresses. The ldirections within the range depend on the value of the attribute FromFirstSerieToLast
        /// </summary>
        /// <param name="puAddressDatas"></param>
        /// <param name="index">The index of the shape on which to check if it is at the end of the addresses</param>
        /// <param name="isPositive">True if the first shape should be at the addresses start or end</param> 
        /// <param name="rowIndexMax"></param>
        /// <returns></returns>
        private static bool IsExtrem(PuAddress puAddressDatas, int index, bool isPositive, int rowIndexMax)
        {
            // True for the row drawn first in its column. With FromFirstSerieToLast true, that is
            // rowIndexMax for a positive column (visited bottom-up) and StartRow for any other
            // column; with rows 2 to 4, a positive column gives true only for row 4.
            if (FromFirstSerieToLast)
            {
                if (index == puAddressDatas.StartRow && !isPositive)
                    return true;
                if (index == rowIndexMax && isPositive)
                    return true;
            }
            else
            {
                if (index == puAddressDatas.StartRow && isPositive)
                    return true;
                if (index == rowIndexMax && !isPositive)
                    return true;
            }

            return false;
        }

        #region Waterfall connectors

        /// <summary>
        /// Draws at most one connector per column, only for the first row drawn there and only when
        /// an earlier stack exists. Its height is the highest top of the previous stack when
        /// previousIsPositive and its lowest bottom otherwise, the same for total and non-total
        /// predecessors.
        /// </summary>
        private static void TryCreateConnector(PuAddress puAddressDatas, WaterfallChartSettings waterfallChartSettings, int rowIndex, int rowIndexMax,
                                               List<OfficeShape> previousShapes, bool isPositive,
                                               bool previousIsPositive, OfficeShape previousTopestShape, OfficeShape previousLowestShape,
                                               Excel.Worksheet chartWorksheet, float dataShapeLeft, bool previousIsTotal)
        {
            if (IsExtrem(puAddressDatas, rowIndex, isPositive, rowIndexMax) && previousShapes.Count > 0)
            {
                float connectorTopPosition;
                if (previousIsTotal)
                {
                    if (previousIsPositive)
                        connectorTopPosition = previousTopestShape.Top;
                    else
                        connectorTopPosition = previousLowestShape.Top + previousLowestShape.Height;
                }
                else
                {
                    if (previousIsPositive)
                        connectorTopPosition = previousTopestShape.Top;
                    else
                        connectorTopPosition = previousLowestShape.Top + previousLowestShape.Height;
                }

                // The connector runs from the right edge of the previous stack's highest bar to
                // the left edge of the new column.
                float connectorLeftPosition = previousTopestShape.Left + previousTopestShape.Width;
                CreateConnector(waterfallChartSettings, chartWorksheet, connectorTopPosition, connectorLeftPosition, dataShapeLeft);

            }
        }

        private static void CreateConnector(WaterfallChartSettings waterfallChartSettings, Excel.Worksheet chartWorksheet, float top, float previousLeft, float newLeft)
        {
            // The Connectors setting switches all connectors off; the layout of the bars does not
            // change.
            if (waterfallChartSettings.Connectors)
            {
                OfficeShape seperatorShape = WorksheetManager.Instance.CreateConnector(chartWorksheet,
                                                                                       MsoConnectorType.msoConnectorStraight,
                                                                                       previousLeft,
                                                                                       top,
                                                                                       newLeft,
                                                                                       top);
                seperatorShape.Select(false);
                seperatorShape.LineForeColor = ColorHelper.BLACK_COLOR;
                seperatorShape.LineWeight = 0.25f;
                seperatorShape.LineDashStyle = MsoLineDashStyle.msoLineDash;
                // InitializeTotals skips shapes with this name when reading label text back.
                seperatorShape.Name = "POWER_USER_WATER_FALL_CHART_CONNECTING_LINES";
            }
        }

        #endregion

        #region Categories infos

        /// <summary>
        /// Fill a given list of categories with the total value within a settingsCategories list
        /// </summary>
        /// <param name="categories"></param>
        /// <param name="settingsCategories"></param>
        private static void FillCategories(List<PuCategory> categories, List<PuCategory> settingsCategories)
        {
            // Copies IsTotal by category name, stopping at the first match; categories with no
            // matching settings entry keep their current flag.
            foreach (PuCategory settingsCategory in settingsCategories)
            {
                foreach (PuCategory category in categories)
                {
                    if (settingsCategory.Name == category.Name)
                    {
                        category.IsTotal = settingsCategory.IsTotal;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Retraces the curve of data stacked per row of values included in  range and right rows and return the minimum value from this curve
        /// </summary>
        private static float GetMinCurveValue(PuAddress puAddressDatas, List<PuCategory> marketSeries)
        {
            //Get the index of the last column of the data address
            int colIndexMax = puAddressDatas.StartColumn + puAddressDatas.Columns - 1;

            // Despite its name, maxCurveValue holds the lowest running total. It starts at 0, so
            // the result is never above 0; weights 100, -250 and 50 give running totals 100, -150
            // and -100, so the result is -150.
            double maxCurveValue = 0, curveValue = 0;

            //Iterate over the range's columns
            for (int j = puAddressDatas.StartColumn; j <= colIndexMax; j++)
            {
                PuCategory marketSerie = marketSeries[j - puAddressDatas.StartColumn];
                // Total columns do not move the running total, except for the first column, which
                // is never drawn as a total.
                if (marketSerie.IsTotal && j != puAddressDatas.StartColumn)
                    continue;

                curveValue += puAddressDatas.GetColumnWeight(j);
                if (curveValue < maxCurveValue)
                    maxCurveValue = curveValue;
            }

            return (float)maxCurveValue;
        }

        /// <summary>
        /// Retraces the curve of data stacked per row of values included in  range and right rows and return the maximum value from this curve
        /// </summary>
        /// <param name="puAddressDatas"></param>
        private static float GetMaxCurveValue(PuAddress puAddressDatas, List<PuCategory> marketSeries)
        {
            //Get the index of the last column of the data address
            int colIndexMax = puAddressDatas.StartColumn + puAddressDatas.Columns - 1;

            // Starts at 0, so the result is never below 0; weights 100, -250 and 50 give 100.
            double maxCurveValue = 0, curveValue = 0;

            //Iterate over the range's columns
            for (int j = puAddressDatas.StartColumn; j <= colIndexMax; j++)
            {
                PuCategory marketSerie = marketSeries[j - puAddressDatas.StartColumn];

                // Uses the same skip rule as GetMinCurveValue and the drawing loop, so the scale
                // matches the drawn stacks.
                if (marketSerie.IsTotal && j != puAddressDatas.StartColumn)
                    continue;

                curveValue += puAddressDatas.GetColumnWeight(j);
                if (curveValue > maxCurveValue)
                    maxCurveValue = curveValue;
            }

            return (float)maxCurveValue;
        }

        #endregion

        #region Series Shape creation

        private void CreateSerieShapes(WaterfallChartSettings waterfallChartSettings, Excel.Worksheet chartWorksheet, PuAddress puAddress, List<PuSerie> series, OfficeShape chartAxis)
        {
            int serieIndex = 0;
            // The legend starts at the settings top minus the user's top margin, plus the 25-point
            // band above the plot. InitializeLegendMargin inverts this formula.
            float legendDistanceFromTop = waterfallChartSettings.Top - waterfallChartSettings.ExcelChartLegendTopMargin + CATEGORY_HEIGHT + CATEGORY_LABEL_HEIGHT;
            // 20
            float legendDistanceFromLeft = chartAxis.Left + chartAxis.Width + DEFAULT_LEGEND_MARGIN + waterfallChartSettings.ExcelChartLegendLeftMargin;
            //Iterate over the address rows
            for (int i = puAddress.StartRow; i <= puAddress.LastRow; i++)
            {
                // Rows whose total fails HasValue get no legend entry and do not advance
                // serieIndex, so the entries stay evenly spaced with no gaps.
                double rowValue = puAddress.GetRowWeight(i);

                if (!rowValue.HasValue()) continue;

                // The series list is indexed by the row's offset from the range's first row.
                PuSerie puSerieInfo = series[i - puAddress.StartRow];

                //Create a square shape to be used for the color of the serie
                float top = legendDistanceFromTop + serieIndex * 17;
                // Entries are 17 points apart: a 15-point square plus a 2-point gap.
                serieIndex++;

                // Shape before the legend
                OfficeShape containerShape = WorksheetManager.Instance.CreateOfficeShape(
                    chartWorksheet,
                    MsoAutoShapeType.msoShapeRectangle,
                    legendDistanceFromLeft,
                    top,
                    15,
                    15);

                // Color square; its fill is the serie color that GetSerieFillColor reads back by
                // Id.
                ShapeManager.SetDefaultValues(containerShape);
                SetShapeBorder(waterfallChartSettings, containerShape);

                containerShape.Name = "POWER_USER_WATER_FALL_CHART_SERIE_COLOR_SHAPE";
                containerShape.AlternativeText = puSerieInfo.Serialize();
                containerShape.Select(false);

                //Create shape which should contain the Serie name
                OfficeShape serieShape = WorksheetManager.Instance.CreateOfficeShape(
                    chartWorksheet,
                    MsoAutoShapeType.msoShapeRectangle,
                    legendDistanceFromLeft + 15,
                    top,
                    15,
                    15);
                // The name box starts right after the 15-point color square.
                ShapeManager.SetDefaultValues(serieShape);
                serieShape.Name = "POWER_USER_WATER_FALL_CHART_SERIE_SHAPE";
                serieShape.AlternativeText = puSerieInfo.Serialize();
                serieShape.Select(false);

                // The legend text may include the serie's value and percentage, depending on the
                // totals settings.
                serieShape.Text = ChartManager.GetSerieShapeText(puSerieInfo,
                                                                 waterfallChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked,
                                                                 waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues,
                                                                 waterfallChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked,
                                                                 waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage,
                                                                 waterfallChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked);

                serieShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
                serieShape.SetHorizontalAlignment(HorizontalAlignment.Left);
                serieShape.FillVisible = MsoTriState.msoFalse;
                serieShape.LineVisible = MsoTriState.msoFalse;
                // Auto-sizing to the text gives the box its real width, which is measured next.
                serieShape.AutoSize = MsoAutoSize.msoAutoSizeShapeToFitText;
                // The widest legend label sets the width of the total text box.
                if (serieShape.Width > _maxSerieWidth)
                {
                    _maxSerieWidth = serieShape.Width;
                }

                //Personalization
                PuSerieSettings serieSettings;
                // Uses the same color rule as the bars: per-serie settings by name first,
                // otherwise the row's default color.
                if (waterfallChartSettings.SeriesSettings.TryGetValue(puSerieInfo.Name, out serieSettings))
                {
                    containerShape.FillForeColor = serieSettings.FillColor;
                }
                else
                {
                    containerShape.FillForeColor = GetDefaultColor(puAddress, i);
                }
                containerShape.LineVisible = MsoTriState.msoFalse;
            }
        }
        #endregion

        #region Total Shape creation

        private void CreateTotalShape(WaterfallChartSettings waterfallChartSettings, Excel.Worksheet chartWorksheet, PuAddress puAddress)
        {
            // The title serie carries the grand total, with a percentage of 0.
            PuSerie totalSerie = new PuSerie(waterfallChartSettings.ExcelChartTitle, puAddress.GetTotalWeight(), 0);
            // The text box spans the plot width, the legend square, the legend gap and the widest
            // legend label.
            OfficeShape totalShape = WorksheetManager.Instance.CreateTextBox(chartWorksheet,
                                                                              MsoTextOrientation.msoTextOrientationHorizontal,
                                                                              waterfallChartSettings.Left,
                                                                              waterfallChartSettings.Top,
                                                                              DataWidthMax + SERIE_COLOR_WIDTH + DEFAULT_LEGEND_MARGIN + _maxSerieWidth,
                                                                              15);
            ShapeManager.SetDefaultValues(totalShape);
            totalShape.Name = TotalChartShapeName;
            totalShape.AlternativeText = totalSerie.Serialize();
            totalShape.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorNone;
            totalShape.SetHorizontalAlignment(HorizontalAlignment.Center);
            totalShape.Text = ChartManager.GetTotalShapeText(totalSerie,
                                                            waterfallChartSettings.ExcelChartsTotalsChartValuesNumberIsChecked,
                                                            waterfallChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
                                                            waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues);
            totalShape.FontBold = MsoTriState.msoTrue;
            totalShape.LineVisible = MsoTriState.msoFalse;
            totalShape.FillVisible = MsoTriState.msoFalse;
            totalShape.Select(false);
        }

        #endregion

        #region Background Shape creation

        private static void CreateBackgroundShape(WaterfallChartSettings waterfallChartSettings, Excel.Worksheet chartWorksheet)
        {
            // A zero-size placeholder; CreateChart sizes it to the grouped chart once the group
            // exists.
            OfficeShape backgroundShape = WorksheetManager.Instance.CreateOfficeShape(chartWorksheet,
                                                                                      MsoAutoShapeType.msoShapeRectangle,
                                                                                      waterfallChartSettings.Left,
                                                                                      waterfallChartSettings.Top,
                                                                                      0,
                                                                                      0);
            ShapeManager.SetDefaultValues(backgroundShape);
            backgroundShape.Name = "POWER_USER_WATER_FALL_CHART_BACKGROUND_SHAPE";
            backgroundShape.FillForeColor = ColorHelper.WHITE_COLOR;
            backgroundShape.LineVisible = MsoTriState.msoFalse;
            backgroundShape.Select(false);
        }

        #endregion

        /// <summary>
        /// Gets a shape given its row and column indexes within an dictionary of shapes
        /// </summary>
        /// <param name="puShapes"></param>
        /// <param name="i">Index of the row</param>
        /// <param name="j">Index of the column</param>
        /// <returns></returns>
        private static OfficeShape GetShape(Dictionary<string, OfficeShape> puShapes, int i, int j)
        {
            // The key format "row-column" matches the one used when bars are stored in puShapes.
            string key = i + "-" + j;
            OfficeShape shape;
            return puShapes.TryGetValue(key, out shape) ? shape : null;
        }

        #region Infos

        /// <summary>
        /// Update the serie number format based on the settingsx
        /// </summary>
        /// <param name="chartSettings"></param>
        /// <param name="selectedIndex"></param>
        /// <returns></returns>
        public override PuSerieSettings GetSerieInfos(ChartSettings chartSettings, int selectedIndex)
        {
            // An index outside the Series list returns null.
            if (chartSettings.Series.Count <= selectedIndex || selectedIndex < 0) return null;

            PuSerieViewModel info = chartSettings.Series[selectedIndex];
            PuColor fillColor = info.FillColor.PuColor;
            PuColor labelColor = info.LabelColor.PuColor;
            bool isBold = false;
            bool isItalic = false;
            float size = 12;
            // Every data label and bar tied to the selected serie by Id is checked. Bold or italic
            // on any one of them sets the flag, and the size of the last match wins, with 12 as
            // the default.
            foreach (OfficeShape groupItem in chartSettings.Shape.GroupItems)
            {
                string alternativeText = groupItem.AlternativeText;
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE":
                        {
                            PuSerieViewModel vm = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSeries>().Serie1 };
                            if (vm.Serie.Id == info.Serie.Id)
                            {
                                if (groupItem.FontBold == MsoTriState.msoTrue) isBold = true;
                                if (groupItem.FontItalic == MsoTriState.msoTrue) isItalic = true;
                                size = groupItem.FontSize;
                            }
                        }
                        break;
                    case "POWER_USER_WATER_FALL_CHART_DATA_SHAPE":
                        {
                            PuSerieViewModel vm = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSeries>().Serie1 };
                            if (vm.Serie.Id == info.Serie.Id)
                            {
                                if (groupItem.FontBold == MsoTriState.msoTrue) isBold = true;
                                if (groupItem.FontItalic == MsoTriState.msoTrue) isItalic = true;
                                size = groupItem.FontSize;
                            }
                        }
                        break;
                }
            }

            PuSerieSettings result = new PuSerieSettings
            {
                Name = info.Serie.Name,
                IsBold = isBold,
                IsItalic = isItalic,
                LabelSize = size,
                FillColor = fillColor,
                LabelColor = labelColor,
            };

            return result;
        }

        internal PuCategorySettings GetCategoryInfos(WaterfallChartSettings waterfallChartSettings, int selectedIndex)
        {
            // An index outside the Categories list returns null.
            if (waterfallChartSettings.Categories.Count <= selectedIndex || selectedIndex < 0) return null;

            PuCategoryViewModel info = waterfallChartSettings.Categories[selectedIndex];

            bool isTotal = false;

            // isTotal comes out true only when the category is flagged and at least one bar
            // carries its Id; a flagged category with no bars reports false.
            foreach (OfficeShape groupItem in waterfallChartSettings.Shape.GroupItems)
            {
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_DATA_SHAPE":
                        string alternativeText = groupItem.AlternativeText;
                        PuCategoryViewModel serieVm = new PuCategoryViewModel { Category = alternativeText.Deserialize<PuSeries>().Category };
                        if (serieVm.Category.Id == info.Category.Id)
                        {
                            if (info.Category.IsTotal)
                                isTotal = true;
                        }
                        break;
                }
            }

            PuCategorySettings result = new PuCategorySettings
            {
                Name = info.Category.Name,
                IsTotal = isTotal,
            };

            return result;
        }

        /// <summary>
        /// Rebuilds the serie list from the legend name boxes, taking each name from the shape and
        /// each color from the matching color square and data label.
        /// </summary>
        private void InitializeSeries(WaterfallChartSettings waterfallChartSettings, OfficeShape shape)
        {
            List<PuSerieViewModel> series = new List<PuSerieViewModel>();
            foreach (OfficeShape groupItem in shape.GroupItems)
            {
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_SERIE_SHAPE":
                        string alternativeText = groupItem.AlternativeText;
                        PuSerieViewModel serieVm = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSerie>() };
                        serieVm.Serie.Name = ChartManager.GetSerieName(groupItem);
                        serieVm.FillColor = GetSerieFillColor(shape, serieVm);
                        serieVm.LabelColor = GetSerieLabelColor(shape, serieVm);
                        series.Add(serieVm);
                        break;
                }
            }
            // The first serie becomes the current one, and its fill and label colors are loaded
            // into the two color fields.
            if (series.Count > 0)
            {
                waterfallChartSettings.CurrentSeriesIndex = 0;
                waterfallChartSettings.NewHexaColor = series[0].FillColor.PuColor.HexaColor;
                waterfallChartSettings.NewHexaColor2 = series[0].LabelColor.PuColor.HexaColor;
            }

            waterfallChartSettings.Series = series;
        }

        /// <summary>
        /// Rebuilds the category list from the category name boxes under the bars, taking each name
        /// from the shape.
        /// </summary>
        private void InitializeCategories(WaterfallChartSettings waterfallChartSettings, OfficeShape shape)
        {
            List<PuCategoryViewModel> categories = new List<PuCategoryViewModel>();

            foreach (OfficeShape groupItem in shape.GroupItems)
            {
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_CATEGORY_SHAPE":
                        string alternativeText = groupItem.AlternativeText;
                        PuCategoryViewModel categoryVm = new PuCategoryViewModel { Category = alternativeText.Deserialize<PuCategory>() };
                        categoryVm.Category.Name = ChartManager.GetSerieName(groupItem);
                        categories.Add(categoryVm);
                        break;
                }
            }
            // The first category becomes the current one, and its total flag is loaded.
            if (categories.Count > 0)
            {
                waterfallChartSettings.CurrentCategoriesIndex = 0;
                waterfallChartSettings.IsTotal = categories[0].Category.IsTotal;
            }

            waterfallChartSettings.Categories = categories;
        }

        /// <summary>
        /// Initialize the fields value of the the parameterize chart settings based on the parameterized chart shape
        /// </summary>
        /// <param name="waterfallChartSettings"></param>
        /// <param name="shape"></param>
        private void InitializeChart(WaterfallChartSettings waterfallChartSettings, OfficeShape shape)
        {
            // Number formats are read before totals because InitializeTotals formats values with
            // the decimal and separator settings set here and then searches the label text for the
            // result.
            InitializeTitle(waterfallChartSettings, shape);
            InitializeBorders(waterfallChartSettings, shape);
            InitializeNumberFormats(waterfallChartSettings, shape);
            InitializeTotals(waterfallChartSettings, shape);
            InitializeLegendMargin(waterfallChartSettings, shape);
        }

        /// <summary>
        /// Finds the legend color square with the same serie Id, with white as the fallback.
        /// </summary>
        private static PuColorViewModel GetSerieFillColor(OfficeShape shape, PuSerieViewModel serieVm)
        {
            foreach (OfficeShape groupItem in shape.GroupItems)
            {
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_SERIE_COLOR_SHAPE":
                        string alternativeText = groupItem.AlternativeText;
                        PuSerieViewModel vm = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSerie>() };
                        if (serieVm.Serie.Id == vm.Serie.Id)
                        {
                            return new PuColorViewModel(groupItem.FillForeColor);
                        }
                        break;
                }
            }

            return new PuColorViewModel(ColorHelper.WHITE_COLOR);
        }

        /// <summary>
        /// Finds a data label with the same serie Id and returns its font color, with black as the
        /// fallback.
        /// </summary>
        private static PuColorViewModel GetSerieLabelColor(OfficeShape shape, PuSerieViewModel serieVm)
        {
            foreach (OfficeShape groupItem in shape.GroupItems)
            {
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE":
                        string alternativeText = groupItem.AlternativeText;
                        PuSerieViewModel vm = new PuSerieViewModel { Serie = alternativeText.Deserialize<PuSeries>().Serie1 };
                        if (serieVm.Serie.Id == vm.Serie.Id)
                        {
                            return new PuColorViewModel(groupItem.FontFillForeColor);
                        }
                        break;
                }
            }

            return new PuColorViewModel(ColorHelper.BLACK_COLOR);
        }

        /// <summary>
        /// Raises each decimal setting to the most decimals seen in any data label, up to
        /// MAX_DECIMALS; a label showing 1.25 raises a setting of 0 to 2, and a setting is never
        /// lowered.
        /// </summary>
        private void InitializeNumberFormats(WaterfallChartSettings waterfallChartSettings, OfficeShape shape)
        {
            foreach (OfficeShape groupItem in shape.GroupItems)
            {
                TryInitializeThousandsSeparator(waterfallChartSettings, groupItem);
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE":

                        string text = groupItem.Text;
                        double dataLabelValue = ChartManager.GetDataLabelValue(text);
                        double dataLabelPercentage = ChartManager.GetDataLabelPercentage(text);
                        int valueDecimals = dataLabelValue.GetDecimalsCount();
                        int percentageDecimals = dataLabelPercentage.GetDecimalsCount();
                        if (valueDecimals > waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues)
                        {
                            if (valueDecimals <= MAX_DECIMALS) waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues = valueDecimals;
                            else waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues = MAX_DECIMALS;
                        }
                        if (percentageDecimals > waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage)
                        {
                            if (percentageDecimals <= MAX_DECIMALS) waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = percentageDecimals;
                            else waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage = MAX_DECIMALS;
                        }
                        break;
                }
            }
        }

        private static void InitializeTotals(WaterfallChartSettings waterfallChartSettings, OfficeShape shape)
        {
            foreach (OfficeShape groupItem in shape.GroupItems)
            {
                // Connectors and the axis are lines, and no label text is read from them.
                if (groupItem.Name == "POWER_USER_WATER_FALL_CHART_CONNECTING_LINES") continue;
                if (groupItem.Name == "POWER_USER_WATER_FALL_CHART_AXIS") continue;
                string alternativeText = groupItem.AlternativeText;
                string text = groupItem.Text;
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_SERIE_SHAPE":
                        // A legend entry without ":" shows only the name, so both legend options
                        // are read as off.
                        if (!text.Contains(":"))
                        {
                            waterfallChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = false;
                            waterfallChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = false;
                        }
                        else
                        {

                            PuSerie serie = alternativeText.Deserialize<PuSerie>();
                            string weight = ChartManager.GetWeightValue(serie,
                                                                        waterfallChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
                                                                        waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues);
                            // Each option counts as on when the value, formatted with the current
                            // settings, appears in the legend text.
                            waterfallChartSettings.ExcelChartsTotalsSeriesValuesNumberIsChecked = text.Contains(weight);

                            string percentage = ChartManager.GetPercentageValue(serie,
                                                                                waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                            waterfallChartSettings.ExcelChartsTotalsSeriesPercentageIsChecked = text.Contains(percentage);
                        }
                        break;
                    // A hidden category label has empty text, so both category options come out
                    // off.
                    case "POWER_USER_WATER_FALL_CHART_CATEGORY_LABEL_SHAPE":
                        {
                            PuSerie serie = alternativeText.Deserialize<PuSerie>();
                            string weight = ChartManager.GetWeightValue(serie,
                                             waterfallChartSettings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked,
                                             waterfallChartSettings.ExcelChartsNumberFormatsDecimalsValues);
                            waterfallChartSettings.ExcelChartsTotalsCategoryValuesNumberIsChecked = text.Contains(weight);

                            string percentage = ChartManager.GetPercentageValue(serie,
                                                                                waterfallChartSettings.ExcelChartsNumberFormatsDecimalsPercentage);
                            waterfallChartSettings.ExcelChartsTotalsCategoryPercentageIsChecked = text.Contains(percentage);
                        }
                        break;
                    case "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE":

                        // Data label options are inferred from whether a value or a percentage can
                        // be parsed from the label text.
                        waterfallChartSettings.ExcelChartsTotalsLabelsValuesNumberIsChecked = ChartManager.HasDataLabelValue(text);
                        waterfallChartSettings.ExcelChartsTotalsLabelsPercentageIsChecked = ChartManager.HasDataLabelPercentage(text);
                        break;
                }
            }
        }

        /// <summary>
        /// Inverts the legend placement of CreateSerieShapes. The left margin is squareLeft - 20 -
        /// axisRight; the top margin is settings.Top + 25 - topmost square. For example, axis end
        /// 500 and square left 530 give a left margin of 10.
        /// </summary>
        private void InitializeLegendMargin(WaterfallChartSettings waterfallChartSettings, OfficeShape shape)
        {
            float left = 0;
            float scrollTop = 0;
            float axisRight = 0;

            foreach (OfficeShape groupItem in shape.GroupItems)
            {
                switch (groupItem.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_SERIE_COLOR_SHAPE":
                        // Every color square shares one left edge, so keeping the last one seen is
                        // enough; 0 for scrollTop means no square has been seen yet.
                        left = groupItem.Left;
                        if (Helper.AreEquals(scrollTop, 0))
                            scrollTop = groupItem.Top;
                        else
                            scrollTop = Math.Min(scrollTop, groupItem.Top);
                        break;
                    case "POWER_USER_WATER_FALL_CHART_AXIS":
                        axisRight = groupItem.Left + groupItem.Width;
                        break;
                }
            }

            waterfallChartSettings.ExcelChartLegendLeftMargin = left - DEFAULT_LEGEND_MARGIN - axisRight;
            waterfallChartSettings.ExcelChartLegendTopMargin = (waterfallChartSettings.Top + CATEGORY_HEIGHT + CATEGORY_LABEL_HEIGHT) - scrollTop;
        }

        #endregion

        /// <summary>
        /// Updates all the charts of type waterfall in the sheet
        /// </summary>
        public override void RefreshCharts()
        {
            // The active sheet is remembered because each rebuild activates its chart sheet; the
            // finally block switches back to it.
            string activeSheetName = ConstantsExcel.Instance.ActiveSheet.Name;
            try
            {
                // The Id of the selected shape is kept so that only the rebuild of that chart
                // refreshes the task pane.
                OfficeShape activeShape = WorksheetManager.Instance.GetFirstSelectedExcelShape();
                int activeShapeId = 0;
                if (activeShape != null)
                {
                    activeShapeId = activeShape.Id;
                }
                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                List<OfficeShape> shapes = WorkbookManager.Instance.GetShapesWithAlternativeText(ChartShapeName);
                // Walks the list backwards. Each chart is rebuilt as a new group first, and the
                // old group is deleted only when the rebuild succeeds, so a failed rebuild leaves
                // the old chart in place.
                for (int i = shapes.Count - 1; i >= 0; i--)
                {
                    OfficeShape shape = shapes[i];
                    WorksheetManager.Instance.UnSelectShapes();

                    string datasSheetName;
                    // A chart whose stored range can no longer be resolved is skipped and left as
                    // it is.
                    var range = GetHistoricalRange<ChartShapeGroup>(shape, out datasSheetName);
                    if (range == null)
                    {
                        continue;
                    }

                    // Settings are read from the existing chart, so the rebuild keeps its options.
                    WaterfallChartSettings waterfallChartSettings = GetChartSettings<WaterfallChartSettings>(shape);
                    waterfallChartSettings.ShouldRefreshPane = shape.Id == activeShapeId;

                    // The rebuilt chart goes on the sheet that holds the old one.
                    string chartSheetName = (shape.Parent as Excel.Worksheet)?.Name;
                    bool success = CreateChart(waterfallChartSettings, datasSheetName, chartSheetName, range);

                    if (success)
                        shape.Delete();
                }
            }
            finally
            {
                // Reactivates the original sheet and turns screen updating back on, even when a
                // rebuild throws.
                ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[activeSheetName].Activate();
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }

        #endregion
    }
}
