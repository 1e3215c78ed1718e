/*
 * Backs the task pane for a waterfall chart drawn as a group of Excel shapes. Each part's role
 * comes from its shape name, and its data is serialized in its alternative text. Initialize reads
 * the selected group's settings into the bindable properties. Formatting, label and connector
 * changes then edit the group's items in place, matching them by name and by series or category
 * id. Marking a category as a total writes the flag back into that shape and rebuilds the chart
 * through DoRefresh, which swaps in the new group and runs Initialize again.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Charts;
using PowerUser.Model.Charts.Waterfall;
using PowerUser.ViewModels.Charts;
using PowerUser.ViewModels.Interfaces;
using ZalbeVik.Model;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Waterfall;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Views.Helpers;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

namespace ZalbeVik.ViewModels.Charts.Waterfall
{
    public class TaskPaneWaterfallViewModel:TaskPaneChartsBase,ISupportHelpButton
    {
        #region Overriden members

        /// <summary>
        /// All three flags are fixed to false for this chart type, and the base class reads them
        /// through these overrides.
        /// </summary>
        public override bool IsChartWithTotalsChartValues => false;
        public override bool IsChartWithTotalsSeriesValues => false;
        public override bool IsChartWithPercentageValue => false;

        /// <summary>
        /// The shape-name lookups are delegated to the waterfall manager singleton so that the base
        /// class can recognise this chart kind's total-chart and border shapes.
        /// </summary>
        protected override string TotalChartShapeName => WaterfallManagerExcel.Instance.TotalChartShapeName;
        protected override bool IsBorderShape(string shapeName)
        {
            return WaterfallManagerExcel.Instance.IsBorderShape(shapeName);
        }

        /// <summary>
        /// Asks the user for a new source range, offering the range the chart was last built from
        /// as the default, then rebuilds the chart from the choice. Returns early when no
        /// historical range is stored for the shape.
        /// </summary>
        protected override void RefreshDatas()
        {
            var dataRange = ChartManagerExcel.GetHistoricalRange<ChartShapeGroup>(_shape, out var dataSheetName);
            if (dataRange == null) return;
            // The sheet name is wrapped in single quotes with any inner quote doubled, as Excel
            // references require: a sheet named Team's Data with range $A$1:$C$5 becomes 'Team''s
            // Data'!$A$1:$C$5.
            var newRange =WaterfallManagerExcel.Instance.SelectRange(ChartManager.SelectDataSourcePrompt,WaterfallManagerExcel.Instance.RangeSelectionTitle, $"'{dataSheetName.Replace("'", "''")}'!{dataRange.Address}");
            DoRefresh(dataSheetName, newRange, true);
        }
        /// <summary>
        /// Rebuilds the chart from the range it was last built from, without prompting.
        /// UpdateCategory uses this after a category's total flag changes.
        /// </summary>
        private void DoRefresh(bool shouldRefreshPane)
        {
            var dataRange = ChartManagerExcel.GetHistoricalRange<ChartShapeGroup>(_shape, out var dataSheetName);
            DoRefresh(dataSheetName, dataRange, shouldRefreshPane);
        }

        /// <summary>
        /// Rebuilds the chart and swaps it in for the current group. Screen updating is off for the
        /// duration. The finally block reactivates the sheet that was active beforehand and turns
        /// updating back on, so this also happens after the early return on a null range and after
        /// any logged exception.
        /// </summary>
        private void DoRefresh(string dataSheetName, PuRange userRange, bool shouldRefreshPane)
        {
            var activeSheetName = ConstantsExcel.Instance.ActiveSheet.Name;
            try
            {
                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                if (userRange == null) return;
                var chartSettings = WaterfallManagerExcel.Instance.GetChartSettings<WaterfallChartSettings>(_shape);
                chartSettings.ShouldRefreshPane = shouldRefreshPane;
                // The sheet holding the current chart group is passed alongside the data sheet
                // name. It is null when the shape's parent is not a worksheet.
                var dataSheet = (_shape.Parent as Worksheet)?.Name;
                var done =WaterfallManagerExcel.Instance.CreateChart(chartSettings, dataSheetName, dataSheet, userRange);
                // On success the first selected shape is taken as the new chart, the old group is
                // deleted, and Initialize reloads every pane property from the new chart. When
                // CreateChart reports failure, the old group stays as it was.
                if (done)
                {
                    var newChart = WorksheetManager.Instance.GetFirstSelectedExcelShape();
                    _shape.Delete();
                    _shape = newChart;
                    Initialize();
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[activeSheetName].Activate();
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
           
        }
        /// <summary>
        /// Loads the pane from the selected chart group and is skipped in the designer. Backing
        /// fields such as _isTotal and the selection indices are written directly, with manual
        /// change notifications, so that no setter edits shapes or rebuilds the chart while
        /// loading.
        /// </summary>
        internal  void Initialize()
        {
            if (IsInDesignMode) return;
            _shape = WorksheetManager.Instance.GetFirstSelectedExcelShape();
            WaterfallChartSettings options = (WaterfallChartSettings)WaterfallManagerExcel.Instance.Initialize<WaterfallChartSettings>(_shape);
            RangeAddress = options.RangeAddress;
            // The settings can hand back a shape other than the selection, and that shape becomes
            // the one every later edit works on.
            _shape = options.Shape;
            _excelChartTitle = options.ExcelChartTitle;
            NewHexaColor = options.NewHexaColor;
            NewHexaColor2 = options.NewHexaColor2;
            // Series and Categories must be filled before the selection-change calls, because
            // those calls refresh properties tied to the current index.
            Series = new ObservableCollection<PuSerieViewModel>(options.Series);
            _currentSeriesIndex = options.CurrentSeriesIndex;
            OnSeriesSelectionChange(options.CurrentSeriesIndex);
            _isTotal = options.IsTotal;
            RaisePropertyChangedMvvmLight("IsTotal");
            Categories = new ObservableCollection<PuCategoryViewModel>(options.Categories);
            _currentCategoriesIndex = options.CurrentCategoriesIndex;
            OnCategoriesSelectionChange(options.CurrentCategoriesIndex);
            ExcelChartIsBlackBordersChecked = options.ExcelChartIsBlackBordersChecked;
            ExcelChartIsWhiteBordersChecked = options.ExcelChartIsWhiteBordersChecked;
            ExcelChartIsNoneBordersChecked = options.ExcelChartIsNoneBordersChecked;
            ExcelChartsNumberFormatsDecimalsValues = options.ExcelChartsNumberFormatsDecimalsValues;
            ExcelChartsNumberFormatsDecimalsPercentage = options.ExcelChartsNumberFormatsDecimalsPercentage;
            ExcelChartsNumberFormatsThousandsSeparatorIsChecked = options.ExcelChartsNumberFormatsThousandsSeparatorIsChecked;
            ExcelChartsTotalsSeriesValuesNumberIsChecked = options.ExcelChartsTotalsSeriesValuesNumberIsChecked;
            ExcelChartsTotalsSeriesPercentageIsChecked = options.ExcelChartsTotalsSeriesPercentageIsChecked;
            ExcelChartsTotalsCategoryValuesNumberIsChecked = options.ExcelChartsTotalsCategoryValuesNumberIsChecked;
            ExcelChartsTotalsCategoryPercentageIsChecked = options.ExcelChartsTotalsCategoryPercentageIsChecked;
            ExcelChartsTotalsLabelsValuesNumberIsChecked = options.ExcelChartsTotalsLabelsValuesNumberIsChecked;
            ExcelChartsTotalsLabelsPercentageIsChecked = options.ExcelChartsTotalsLabelsPercentageIsChecked;
        }

        /// <summary>
        /// The command is created once, on first access, and opens the waterfall help article
        /// through the shell.
        /// </summary>
        private CustomRelayCommand _helpCommand;
        public ICommand HelpCommand => _helpCommand ??
                                       (_helpCommand =
                                           new CustomRelayCommand(
                                               () => Process.Start(
                                                   "https://help.example/support/solutions/articles/80001021633-waterfall-charts")));

        /// <summary>
        /// Re-reads the chart settings from the shape on every call, so the serie details shown
        /// reflect the stored state rather than the values read at Initialize.
        /// </summary>
        public override void OnSeriesSelectionChange(int selectedIndex)
        {
            var options = (WaterfallChartSettings)WaterfallManagerExcel.Instance.Initialize<WaterfallChartSettings>(_shape);
            PuSerieSettings serieInfo = WaterfallManagerExcel.Instance.GetSerieInfos(options, selectedIndex);
            OnSeriesSelectionChange(selectedIndex, serieInfo);
        }

        /// <summary>
        /// Applies the new colours and font options only to shapes of the current serie, matched by
        /// serie id from each shape's alternative text. Data and data-label shapes store a series
        /// payload whose first serie is compared. Serie-colour shapes store a single serie and only
        /// get their fill changed.
        /// </summary>
        protected override void Update(string fillHexaColor, string labelHexaColor, bool isBold, bool isItalic,
            float labelSize)
        {
            var newFillColor = new PuColor(fillHexaColor);
            var newLabelColor = new PuColor(labelHexaColor);
            foreach (var shape in _shape.GroupItems)
            {
                var shapeText = shape.AlternativeText;
                switch (shape.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE":
                        var serieVmDataLabelShape = new PuSerieViewModel
                        {
                            Serie = shapeText.Deserialize<PuSeries>().Serie1
                        };
                        UpdateDatas(serieVmDataLabelShape, shape, newFillColor, newLabelColor, isBold, isItalic,labelSize);
                        break;

                    case "POWER_USER_WATER_FALL_CHART_DATA_SHAPE":
                        var serieVmDataShape = new PuSerieViewModel
                        {
                            Serie = shapeText.Deserialize<PuSeries>().Serie1
                        };
                        UpdateDatas(serieVmDataShape, shape, newFillColor, newLabelColor, isBold, isItalic,labelSize);
                        break;

                    case "POWER_USER_WATER_FALL_CHART_SERIE_COLOR_SHAPE":
                        var tt = new PuSerieViewModel
                        {
                            Serie = shapeText.Deserialize<PuSerie>()
                        };
                        if (tt.Serie.Id == CurrentSerieVm.Serie.Id)
                        {
                            shape.FillForeColor = newFillColor;
                        }
                        break;
                }
            }
            // These notifications let bound controls re-read the font values after the shapes
            // change.
            RaisePropertyChangedMvvmLight("IsBold");
            RaisePropertyChangedMvvmLight("IsItalic");
            RaisePropertyChangedMvvmLight("LabelSize");
        }
        /// <summary>
        /// Shared by the data and data-label cases. Shapes belonging to other series are left
        /// unchanged.
        /// </summary>
        void UpdateDatas(PuSerieViewModel serieVmDataLabelShape, OfficeShape shape, PuColor newFillColor, PuColor newLabelColor, bool isBold, bool isItalic,float labelSize)
        {
            if (serieVmDataLabelShape.Serie.Id == CurrentSerieVm.Serie.Id)
            {
                shape.FillForeColor = newFillColor;
                shape.FontFillForeColor = newLabelColor;
                shape.FontItalic = isItalic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                shape.FontBold = isBold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                // A label size below 1, such as 0, leaves the font size as it was, while fill,
                // label colour, bold and italic are still applied.
                if (labelSize >= 1)
                {
                    shape.FontSize = labelSize;
                }
            }
        }
        #endregion
        /// <summary>
        /// Null while Categories is unset; otherwise it indexes Categories with the stored category
        /// index.
        /// </summary>
        public PuCategoryViewModel CurrentCategoryVm => Categories?[_currentCategoriesIndex];
        private ObservableCollection<PuCategoryViewModel> _categories;
        private int _currentCategoriesIndex;

        public ObservableCollection<PuCategoryViewModel> Categories
        {
            get => _categories;
            set => SetProperty(() => Categories, ref _categories, value);
        }

        private bool _isTotal;

        /// <summary>
        /// Setting this writes the flag into the current category's shape and rebuilds the chart.
        /// Any exception along the way is logged and not rethrown.
        /// </summary>
        public bool IsTotal
        {
            get => _isTotal;
            set
            {
                try
                {
                    SetProperty(() => IsTotal, ref _isTotal, value);
                    UpdateCategory(IsTotal);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        /// <summary>
        /// Scans the group for category shapes and rewrites the alternative text of the one whose
        /// id matches the current category. It then rebuilds the chart via DoRefresh so the totals
        /// are redrawn. Shapes of any other name are skipped.
        /// </summary>
        private void UpdateCategory(bool isTotal)
        {
            foreach (var shape in _shape.GroupItems)
            {
                var shapeText = shape.AlternativeText;
                switch (shape.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_CATEGORY_SHAPE":
                        var category = new PuCategoryViewModel
                        {
                            Category = shapeText.Deserialize<PuCategory>()
                        };
                        // With no current category the method returns at once, so neither the
                        // notification nor the rebuild below runs.
                        if (CurrentCategoryVm == null) return;
                        if (category.Category.Id == CurrentCategoryVm.Category.Id)
                        {
                            category.Category.IsTotal = isTotal;
                            shape.AlternativeText = category.Category.Serialize();
                        }
                        break;
                    default:
                        continue;
                }
            }
            RaisePropertyChangedMvvmLight("IsTotal");
            DoRefresh(true);
        }

        /// <summary>
        /// Does nothing when the manager finds no category at the index, which keeps the previous
        /// selection. Otherwise it moves the index and loads that category's total flag into the
        /// backing field. This bypasses the IsTotal setter, so merely selecting a category does not
        /// rewrite shapes or rebuild the chart.
        /// </summary>
        internal void OnCategoriesSelectionChange(int selectedIndex)
        {
            var options = (WaterfallChartSettings)WaterfallManagerExcel.Instance.Initialize<WaterfallChartSettings>(_shape);
            var categoryInfos = WaterfallManagerExcel.Instance.GetCategoryInfos(options, selectedIndex);
            if (categoryInfos == null) return;
            _currentCategoriesIndex = selectedIndex;
            RaisePropertyChangedMvvmLight("Categories");
            RaisePropertyChangedMvvmLight("CurrentCategoryVm");
            _isTotal = categoryInfos.IsTotal;
            RaisePropertyChangedMvvmLight("IsTotal");
        }
        /// <summary>
        /// Connecting lines start out shown. Toggling them only changes the visibility of the
        /// connector shapes, not the chart layout.
        /// </summary>
        private bool _connectorsIsChecked = true;
        public bool ConnectorsIsChecked
        {
            get => _connectorsIsChecked;
            set
            {
                try
                {
                    SetProperty(() => ConnectorsIsChecked, ref _connectorsIsChecked, value);
                    UpdateConnectors(true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }
        /// <summary>
        /// Each group item first goes through the base TryUpdateShapes with the totals flag, then
        /// gets waterfall-specific text according to its name and the update flags. An item whose
        /// name matches none of the cases gets only the base handling.
        /// </summary>
        protected override void UpdateShapes(bool updateSeries, bool updateMarkets, bool updateTotals, bool updateLabels)
        {
            foreach (var shape in _shape.GroupItems)
            {
                TryUpdateShapes(shape, updateTotals);
                switch (shape.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_SERIE_SHAPE":
                        if (updateSeries)
                        {
                            var seriesGraph = shape.AlternativeText.Deserialize<PuSerie>();
                            // The serie name is re-read from the shape before the label text is
                            // rebuilt from the current value, percentage and format options.
                            seriesGraph.Name = ChartManager.GetSerieName(shape);
                            shape.Text = ChartManager.GetSerieShapeText(seriesGraph, ExcelChartsTotalsSeriesValuesNumberIsChecked, ExcelChartsNumberFormatsDecimalsValues, ExcelChartsTotalsSeriesPercentageIsChecked, ExcelChartsNumberFormatsDecimalsPercentage, ExcelChartsNumberFormatsThousandsSeparatorIsChecked);
                        }
                        break;
                    case "POWER_USER_WATER_FALL_CHART_CATEGORY_LABEL_SHAPE":
                        if (updateMarkets)
                        {
                            shape.Visible = MsoTriState.msoTrue;
                            var categoryGraph = shape.AlternativeText.Deserialize<PuSerie>();
                           
                            shape.Text = ChartManager.GetMarketShapeText(categoryGraph, false, true, ExcelChartsNumberFormatsDecimalsValues, ExcelChartsTotalsCategoryPercentageIsChecked, ExcelChartsNumberFormatsDecimalsPercentage, ExcelChartsNumberFormatsThousandsSeparatorIsChecked);

                            // A category label is emptied and hidden when its computed text is
                            // blank or category values are switched off; otherwise it stays shown
                            // and is sized to fit.
                            if (string.IsNullOrWhiteSpace(shape.Text) || !ExcelChartsTotalsCategoryValuesNumberIsChecked)
                            {
                                shape.Text = "";
                                shape.Visible = MsoTriState.msoFalse;
                            }
                            else
                            {
                                shape.AutoSize = MsoAutoSize.msoAutoSizeTextToFitShape;
                            }
                        }
                        break;
                    case "POWER_USER_WATER_FALL_CHART_DATA_LABEL_SHAPE":
                        if (updateLabels)
                        {
                            // When a data label's payload has no data serie, the label is left as
                            // is and the loop moves on to the next item.
                            var categoryGraph = shape.AlternativeText.Deserialize<PuSeries>().DataSerie;
                            if (categoryGraph == null) continue;

                            var value = categoryGraph.Value;
                            var percentage = categoryGraph.Percentage;
                            if (ExcelChartsTotalsLabelsValuesNumberIsChecked)
                            {
                                shape.Text = ChartManager.GetWeightValue(value, ExcelChartsNumberFormatsThousandsSeparatorIsChecked, ExcelChartsNumberFormatsDecimalsValues);
                            }

                            // The text that remains comes from GetDataShapeText, which combines
                            // the value and percentage choices with the decimal and separator
                            // settings.
                            shape.Text = ChartManager.GetDataShapeText(value, ExcelChartsTotalsLabelsValuesNumberIsChecked, ExcelChartsNumberFormatsThousandsSeparatorIsChecked, ExcelChartsNumberFormatsDecimalsValues, percentage, ExcelChartsTotalsLabelsPercentageIsChecked, ExcelChartsNumberFormatsDecimalsPercentage);
                        }
                        break;

                }
            }
        }
        /// <summary>
        /// Shows or hides every connecting-line shape in the group to match ConnectorsIsChecked.
        /// With the argument false, nothing changes.
        /// </summary>
        void UpdateConnectors(bool updateConnectors)
        {
            foreach (var shape in _shape.GroupItems)
            {
                switch (shape.Name)
                {
                    case "POWER_USER_WATER_FALL_CHART_CONNECTING_LINES":
                        if (updateConnectors)
                        {
                            shape.Visible = _connectorsIsChecked ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                        }
                        break;
                }
            }
        }
    }
}
