/*
 * Adapts the shared chart manager to Excel by passing shape lookup and selection to the worksheet
 * and workbook manager singletons. CreateChart names the picked range and builds a data address
 * that skips its first row and first column as headers. It then hands that address to the
 * subclass's abstract CreateChart and may open the chart task pane. FillSeries and FillCategories
 * read each label from the header cell and compute each row's or column's weight and its share of
 * the total. IsDataAreaValid checks the data cells before drawing, and GetHistoricalRange recovers
 * a chart's data range from the alternative text stored on its shape.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using PowerUser.Model.Excel;

namespace ZalbeVik.Model.Charts
{
    /// <summary>
    /// Subclasses supply the drawing step and chart-specific members such as ChartName, ChartType,
    /// ChartShapeName and BlankSerieName used below.
    /// </summary>
    internal abstract class ChartManagerExcel : ChartManager
    {
        /// <summary>
        /// Draws the chart from the header-trimmed address; its result becomes the public
        /// CreateChart's return value and decides whether the task pane is shown.
        /// </summary>
        protected abstract bool CreateChart<T>(PuAddress puAddressDatas, string dataSheetName, string chartSheetName, T excelChartSettings) where T : ChartSettings;

        protected override void UnSelectShapes() { WorksheetManager.Instance.UnSelectShapes(); }

        protected override OfficeShape GetFirstSelectedShape() { return WorksheetManager.Instance.GetFirstSelectedExcelShape(); }

        /// <summary>
        /// Shapes are matched across the whole workbook by ChartShapeName used as alternative text,
        /// the same test HasCharts applies.
        /// </summary>
        protected override List<OfficeShape> GetShapesWithAlternativeText() { return WorkbookManager.Instance.GetShapesWithAlternativeText(ChartShapeName); }

        protected override List<OfficeShape> GetSelectedShapes() { return WorksheetManager.Instance.GetSelectedShapes(); }

        /// <summary>
        /// T is unconstrained, so an argument that is not ChartSettings is only logged and yields
        /// false. The progress indicator is hidden in finally on every path, and any exception is
        /// logged and returned as false rather than thrown to the caller.
        /// </summary>
        internal bool CreateChart<T>(T ecs, string dataSheetName, string chartSheetName, PuRange range)
        {
            try
            {
                if (!(ecs is ChartSettings chartSettings))
                {
                    LogHelper.Warning($"An error occurred while creating the {ChartName} chart");
                    return false;
                }

                ProgressManager.Show(GetProgressMessage(chartSettings));

                var rangeName = GetRangeName();
                // The generated name is set on the range before the address is built, and the same
                // name is also passed into the PuAddress.
                range.Name = rangeName;

                var puAddressDatas = GetPuAddressDatas(chartSettings, dataSheetName, range, rangeName);

                var result = CreateChart(puAddressDatas, dataSheetName, chartSheetName, chartSettings);
                // The task pane opens only when drawing succeeded, the settings ask for a refresh
                // and the license check passes.
                if (result && chartSettings.ShouldRefreshPane && LicenseManager.Instance.IsValidLicense)
                    TaskPaneManagerExcel.Instance.ShowTaskPane(ChartTaskPaneEnum);

                return result;
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
            finally
            {
                ProgressManager.Hide();
            }
        }

        /// <summary>
        /// Drops the first row and first column, which hold the labels. For example, a range
        /// starting at row 3, column 2 with 5 rows and 4 columns gives data rows 4 to 7 and columns
        /// 3 to 5. The chart position comes from the settings' Left and Top.
        /// </summary>
        private PuAddress GetPuAddressDatas(ChartSettings chartSettings, string sheetName, PuRange puRange, string rangeName)
        {
            var rowStart = puRange.StartRow + 1;
            var rowEnd = puRange.StartRow + puRange.Rows - 1;
            var colStart = puRange.StartColumn + 1;
            var colEnd = puRange.StartColumn + puRange.Columns - 1;

            return new PuAddress(chartSettings.Left, chartSettings.Top, sheetName, rangeName, rowStart, rowEnd, colStart, colEnd);
        }

        internal bool HasCharts() { return WorkbookManager.Instance.HasShapesWithAlternativeText(ChartShapeName); }

        /// <summary>
        /// The alternative text is deserialized as T and then cast to TaskPaneShapeGroup. If the
        /// cast fails or no range name was stored, the user is notified that the chart cannot be
        /// refreshed, and the method returns null with an empty sheet name.
        /// </summary>
        internal static PuRange GetHistoricalRange<T>(OfficeShape shape, out string dataSheetName)
        {
            var shapeGroup = shape.AlternativeText.Deserialize<T>() as TaskPaneShapeGroup;
            if (shapeGroup?.RangeName == null)
            {
                NotificationManager.AddNotification(new LeftPositionNotification(Translations.NOTIFICATION_TEXT_THIS_CHART_WAS_CREATED_WITH_AN_OLDER_VERSION_OF_POWER_USER_AND_CANNOT_BE_DYNAMICALLY_REFRESHED_RE_CREATE_IT_WITH_YOUR_CURRENT_VERSION_TO_ENABLE_THE_REFRESH,
                                                                                 Translations.NOTIFICATION_TITLE_THIS_CHART_WAS_CREATED_WITH_AN_OLDER_VERSION_OF_POWER_USER_AND_CANNOT_BE_DYNAMICALLY_REFRESHED_RE_CREATE_IT_WITH_YOUR_CURRENT_VERSION_TO_ENABLE_THE_REFRESH));
                dataSheetName = string.Empty;
                return null;
            }

            // The stored name is resolved back to a range, and the sheet holding it is reported
            // through the out parameter.
            var range = ExcelChart.Instance.GetRange(shapeGroup.RangeName, out var sheetName);
            dataSheetName = sheetName;
            return range;
        }

        internal PuColor GetDefaultColor(PuAddress puAddress,int rowIndex)
        {
            // The palette index is the row's offset from the first data row: with StartRow 4, row
            // 6 uses index 2.
            var color = rowIndex - puAddress.StartRow;
            return GetDefaultColor(color);
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. When isRow is true, it adds one entry
        /// per data row, labelled from the cell just left of the data. Otherwise it adds one entry
        /// per data column, labelled from the cell just above. The relative weight is that row's or
        /// column's weight divided by the total weight of the address.
        /// </summary>
        protected void FillSeries(string sheetName, PuAddress puAddressDatas, List<PuSerie> companySeries,bool isRow =true)
        {
            if (isRow)
            {
                for (var i = puAddressDatas.StartRow; i <= puAddressDatas.LastRow; i++)
                {
                    var companyWeight = puAddressDatas.GetRowWeight(i);
                    var companyRelativeWeight = companyWeight / puAddressDatas.GetTotalWeight();
                    var puSerie = new PuSerie(PuCell.GetCellText(ConstantsExcel.Instance.Application, sheetName, puAddressDatas.StartColumn - 1, i), companyWeight, companyRelativeWeight);

                    // Empty header cells get the subclass's BlankSerieName, so no entry is left
                    // without a name.
                    if (string.IsNullOrEmpty(puSerie.Name))
                        puSerie.Name = BlankSerieName;

                    companySeries.Add(puSerie);
                }
            }
            else
            {
                for (var i = puAddressDatas.StartColumn; i <= puAddressDatas.LastColumn; i++)
                {
                    var companyWeight = puAddressDatas.GetColumnWeight(i);
                    var companyRelativeWeight = companyWeight / puAddressDatas.GetTotalWeight();
                    var puSerie = new PuSerie(PuCell.GetCellText(ConstantsExcel.Instance.Application, sheetName, i, puAddressDatas.StartRow - 1), companyWeight, companyRelativeWeight);

                    if (string.IsNullOrEmpty(puSerie.Name))
                        puSerie.Name = BlankSerieName;

                    companySeries.Add(puSerie);
                }
            }
            
        }

        /// <summary>
        /// Same reading as FillSeries, but the default orientation is reversed: with isColumn true
        /// it walks columns and takes labels from the row above the data.
        /// </summary>
        protected void FillCategories(string sheetName, PuAddress puAddressDatas, List<PuSerie> marketSeries, bool isColumn = true)
        {
            if (isColumn)
            {
                for (var i = puAddressDatas.StartColumn; i <= puAddressDatas.LastColumn; i++)
                {
                    var marketWeight = puAddressDatas.GetColumnWeight(i);
                    var marketRelativeWeight = marketWeight / puAddressDatas.GetTotalWeight();
                    var puSerie = new PuSerie(PuCell.GetCellText(ConstantsExcel.Instance.Application, sheetName, i, puAddressDatas.StartRow - 1), marketWeight, marketRelativeWeight);

                    if (string.IsNullOrEmpty(puSerie.Name))
                        puSerie.Name = BlankSerieName;

                    marketSeries.Add(puSerie);

                }
            }
            else
            {
                for (var i = puAddressDatas.StartRow; i <= puAddressDatas.LastRow; i++)
                {
                    var marketWeight = puAddressDatas.GetRowWeight(i);
                    var marketRelativeWeight = marketWeight / puAddressDatas.GetTotalWeight();
                    var puSerie = new PuSerie(PuCell.GetCellText(ConstantsExcel.Instance.Application, sheetName, puAddressDatas.StartColumn - 1, i), marketWeight, marketRelativeWeight);

                    if (string.IsNullOrEmpty(puSerie.Name))
                        puSerie.Name = BlankSerieName;

                    marketSeries.Add(puSerie);
                }
            }
        }

        /// <summary>
        /// Same as the PuSerie overload, but it fills PuCategory items, so both result types share
        /// one traversal.
        /// </summary>
        protected void FillCategories(string sheetName, PuAddress puAddressDatas, List<PuCategory> marketSeries, bool isColumn = true)
        {
            if (isColumn)
            {
                for (var i = puAddressDatas.StartColumn; i <= puAddressDatas.LastColumn; i++)
                {
                    var marketWeight = puAddressDatas.GetColumnWeight(i);
                    var marketRelativeWeight = marketWeight / puAddressDatas.GetTotalWeight();
                    var puSerie = new PuCategory(PuCell.GetCellText(ConstantsExcel.Instance.Application, sheetName, i, puAddressDatas.StartRow- 1), marketWeight, marketRelativeWeight);

                    if (string.IsNullOrEmpty(puSerie.Name))
                        puSerie.Name = BlankSerieName;

                    marketSeries.Add(puSerie);

                }
            }
            else
            {
                for (var i = puAddressDatas.StartRow; i <= puAddressDatas.LastRow; i++)
                {
                    var marketWeight = puAddressDatas.GetRowWeight(i);
                    var marketRelativeWeight = marketWeight / puAddressDatas.GetTotalWeight();
                    var puSerie = new PuCategory(PuCell.GetCellText(ConstantsExcel.Instance.Application, sheetName, puAddressDatas.StartColumn - 1, i), marketWeight, marketRelativeWeight);

                    if (string.IsNullOrEmpty(puSerie.Name))
                        puSerie.Name = BlankSerieName;

                    marketSeries.Add(puSerie);
                }
            }
        }

        /// <summary>
        /// Walks every cell of the address's range and stops at the first bad one, posting a
        /// notification for it. Empty cells are skipped, so an all-empty area counts as valid.
        /// </summary>
        internal bool IsDataAreaValid(PuAddress puAddress)
        {
            foreach (Range cell in puAddress.Range)
            {
                if (cell.Value == null)
                    continue;
                
                // Non-numeric text is rejected and the cell's address is logged so the bad cell
                // can be found.
                if (!Helper.IsDouble(cell.Value.ToString()))
                {
                    NotificationManager.AddNotification(new Notification(string.Format(Translations.NOTIFICATION_TEXT_X_CHART_SHOULD_CONTAIN_NUMERIC_VALUES_ONLY, ChartName),
                                                                                                Translations.NOTIFICATION_TITLE_X_CHART_SHOULD_CONTAIN_NUMERIC_VALUES_ONLY));
                    LogHelper.Warning("Wrong format in " + cell.get_Address());
                    return false;
                }

                // Negative values are rejected for every chart type except LikertScale, and zero
                // passes this check.
                if (System.Convert.ToDouble(cell.Value.ToString()) < 0 && !(ChartType == ChartType.LikertScale))
                {
                    NotificationManager.AddNotification(new Notification(string.Format(Translations.NOTIFICATION_TEXT_X_CHART_CAN_T_HAVE_NULL_OR_NEGATIVE_VALUES, ChartName),
                                                                                                Translations.NOTIFICATION_TITLE_X_CHART_CAN_T_HAVE_NULL_OR_NEGATIVE_VALUES));
                    return false;
                }
                // Likert charts may hold negatives, but HasAllMarketsTheSameNumberSign must hold
                // for the whole address; it is checked again for each non-empty cell.
                if (ChartType == ChartType.LikertScale)
                {
                    if (!puAddress.HasAllMarketsTheSameNumberSign())
                    {
                        NotificationManager.AddNotification(new Notification(string.Format(Translations.NOTIFICATION_TEXT_COLUMN_IN_A_X_CHART_SHOULD_ONLY_CONTAIN_POSITIVE_OR_NEGATIVE_VALUES, ChartName),
                                                                                                Translations.NOTIFICATION_TITLE_COLUMN_IN_A_X_CHART_SHOULD_ONLY_CONTAIN_POSITIVE_OR_NEGATIVE_VALUES));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asks the user for a range through WorksheetManager; an empty default address is passed
        /// on unchanged.
        /// </summary>
        internal PuRange SelectRange(string prompt, string title, string defaultAddress = "")
        {
            return WorksheetManager.Instance.SelectRange(prompt, title, defaultAddress);
        }
    }
}
