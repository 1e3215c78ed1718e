/*
 * Drives the task pane for a Sankey chart drawn as a group of Excel shapes, keeping the pane's
 * settings and the grouped shapes in step. Initialize loads the selected group's stored settings
 * into the pane's properties and then selects the current series. RefreshDatas asks for a new
 * source range, rebuilds the chart, swaps the old group for the new one and calls Initialize
 * again. Update restyles only the shapes of the current series, and UpdateShapes rewrites label
 * text from the number-format and totals flags. Every member works on the shared _shape field,
 * finds each shape's role from its Name and reads its series data from its AlternativeText.
 */
using PowerUser.Model.Charts.Sankey;
using PowerUser.ViewModels.Charts;
using PowerUser.ViewModels.Interfaces;
using ZalbeVik.Model;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Sankey;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Input;
using PowerUser.Model.Charts;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Views.Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace ZalbeVik.ViewModels.Charts.Sankey
{
    /// <summary>
    /// Sankey-specific overrides of the shared chart pane base, delegating chart knowledge to the
    /// SankeyManagerExcel singleton.
    /// </summary>
    public class TaskPaneSankeyViewModel : TaskPaneChartsBase, IChartSettings, ISupportHelpButton
    {
        #region Globals

        /// <summary>
        /// Created on the first read of HelpCommand and reused after that.
        /// </summary>
        private CustomRelayCommand _helpCommand;

        #endregion

        /// <summary>
        /// Builds a new transparent PuColor on every read rather than storing one.
        /// </summary>
        public PuColor UpdateColor
        {
            get { return new PuColor(Color.Transparent); }
        }

        /// <summary>
        /// Answers from SankeyManagerExcel, so the base type's name-based lookups of the total
        /// shape use the Sankey naming.
        /// </summary>
        protected override string TotalChartShapeName
        {
            get { return SankeyManagerExcel.Instance.TotalChartShapeName; }
        }

        /// <summary>
        /// Border shapes are recognised by name through SankeyManagerExcel, the same way as the
        /// total shape above.
        /// </summary>
        protected override bool IsBorderShape(string shapeName)
        {
            return SankeyManagerExcel.Instance.IsBorderShape(shapeName);
        }

        /// <summary>
        /// Rebuilds the chart from a range the user picks, with the range the chart was last built
        /// from offered as the default. The old group is deleted only after a new chart has been
        /// created and taken from the selection, so a cancelled prompt or a failed creation leaves
        /// the existing chart in place.
        /// </summary>
        protected override void RefreshDatas()
        {
            // Captured before anything can change the active sheet, so the finally block can
            // return to it; the finally block also runs when the user cancels and the method
            // returns early.
            string sheetName = ConstantsExcel.Instance.ActiveSheet.Name;
            try
            {
                var address = ChartManagerExcel.GetHistoricalRange<PowerUser.Model.ChartShapeGroup>(_shape, out var initialSheetName);
                // Single quotes in the sheet name are doubled inside the quoted reference, so a
                // sheet named Q'1 with range A1:C5 becomes 'Q''1'!A1:C5.
                var userRange = SankeyManagerExcel.Instance.SelectRange(ChartManager.SelectDataSourcePrompt,
                    SankeyManagerExcel.Instance.RangeSelectionTitle, $"'{initialSheetName.Replace("'", "''")}'!{address.Address}");

                // A null range means the prompt was cancelled, and nothing is changed.
                if (userRange == null)
                    return;

                // Screen redraw is paused for the rebuild and switched back on in finally,
                // whichever path leaves the try.
                ConstantsExcel.Instance.Application.ScreenUpdating = false;

                // Settings are read from the existing group, so the rebuilt chart is created with
                // the current group's settings.
                var settings = SankeyManagerExcel.Instance.GetChartSettings<SankeyChartSettings>(_shape);
                // Null when the group's parent is not a worksheet.
                var shapeName = (_shape.Parent as Excel.Worksheet)?.Name;

                var creationSuccessful = SankeyManagerExcel.Instance.CreateChart(settings, initialSheetName, shapeName, userRange);

                if (!creationSuccessful) return;

                // The new group is taken from the current selection, so this depends on it being
                // selected once creation succeeds.
                var newShape = WorksheetManager.Instance.GetFirstSelectedExcelShape();

                // The old group is deleted only after the new one is held, so _shape points at the
                // new group when Initialize runs.
                _shape.Delete();

                _shape = newShape;

                Initialize();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; the finally block still restores the
                // starting sheet and redraw.
                LogHelper.Error(ex);
            }
            finally
            {
                //set original sheet back to active
                ((Excel.Worksheet)ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[sheetName]).Activate();
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Copies the stored settings of the selected chart group into the pane's fields and bound
        /// properties; does nothing in design mode.
        /// </summary>
        internal void Initialize()
        {
            if (IsInDesignMode)
                return;

            _shape = WorksheetManager.Instance.GetFirstSelectedExcelShape();
            // The settings carry their own Shape, which replaces the selected shape as _shape from
            // here on.
            var settings = SankeyManagerExcel.Instance.Initialize<SankeyChartSettings>(_shape);

            RangeAddress = settings.RangeAddress;
            _shape = settings.Shape;

            // Set through backing fields rather than properties, so assigning them raises no
            // change notification here.
            _excelChartTitle = settings.ExcelChartTitle;

            _currentSeriesIndex = settings.CurrentSeriesIndex;
            NewHexaColor = settings.NewHexaColor;
            NewHexaColor2 = settings.NewHexaColor2;

            // A new collection is built on each call, so the pane's list holds only this group's
            // series.
            Series = new System.Collections.ObjectModel.ObservableCollection<PuSerieViewModel>(settings.Series);
            // Runs after _shape is final, because the override below rereads the settings from
            // _shape.
            OnSeriesSelectionChange(settings.CurrentSeriesIndex);

            ExcelChartIsBlackBordersChecked = settings.ExcelChartIsBlackBordersChecked;
            ExcelChartIsWhiteBordersChecked = settings.ExcelChartIsWhiteBordersChecked;
            ExcelChartIsNoneBordersChecked = settings.ExcelChartIsNoneBordersChecked;
            ExcelChartsNumberFormatsDecimalsValues = settings.ExcelChartsNumberFormatsDecimalsValues;
            ExcelChartsNumberFormatsDecimalsPercentage = settings.ExcelChartsNumberFormatsDecimalsPercentage;
            ExcelChartsNumberFormatsThousandsSeparatorIsChecked = settings.ExcelChartsNumberFormatsThousandsSeparatorIsChecked;
            ExcelChartsTotalsSeriesValuesNumberIsChecked = settings.ExcelChartsTotalsSeriesValuesNumberIsChecked;
            ExcelChartsTotalsSeriesPercentageIsChecked = settings.ExcelChartsTotalsSeriesPercentageIsChecked;
            ExcelChartsTotalsCategoryValuesNumberIsChecked = settings.ExcelChartsTotalsCategoryValuesNumberIsChecked;
            ExcelChartsTotalsCategoryPercentageIsChecked = settings.ExcelChartsTotalsCategoryPercentageIsChecked;
            ExcelChartsTotalsChartValuesNumberIsChecked = settings.ExcelChartsTotalsChartValuesNumberIsChecked;
            ExcelChartsTotalsLabelsValuesNumberIsChecked = settings.ExcelChartsTotalsLabelsValuesNumberIsChecked;
            ExcelChartsTotalsLabelsPercentageIsChecked = settings.ExcelChartsTotalsLabelsPercentageIsChecked;
        }

        /// <summary>
        /// Lazily creates one command that opens the Sankey help article through Process.Start;
        /// later reads return the same instance.
        /// </summary>
        public ICommand HelpCommand
        {
            get { return _helpCommand ?? (_helpCommand = new CustomRelayCommand(() => { Process.Start("https://support.vendor.example/support/solutions/articles/80001021629-sankey-charts"); })); }
        }

        /// <summary>
        /// Rereads the group's settings on every selection change, looks up the series info for the
        /// chosen index, and passes both to the base overload.
        /// </summary>
        public override void OnSeriesSelectionChange(int selectedIndex)
        {
            var settings = SankeyManagerExcel.Instance.Initialize<SankeyChartSettings>(_shape);
            var serieInfos = SankeyManagerExcel.Instance.GetSerieInfos(settings, selectedIndex);

            OnSeriesSelectionChange(selectedIndex, serieInfos);
        }

        /// <summary>
        /// Applies fill colour, label colour, bold, italic and size only to shapes of the current
        /// series, matched by comparing the series Id stored in each shape's AlternativeText with
        /// CurrentSerieVm.
        /// </summary>
        protected override void Update(string fillHexaColor, string labelHexaColor, bool isBold, bool isItalic, float labelSize)
        {
            var fillForeColor = new PuCommon.Model.PuColor(fillHexaColor);
            var fontFillForeColor = new PuCommon.Model.PuColor(labelHexaColor);

            //find sort the relevant shapes by selected series guid info
            foreach (PowerUser.Model.OfficeShape vm in _shape.GroupItems)
            {
                // Immutable shapes are never restyled.
                if (SankeyManagerExcel.IsImmutableShape(vm)) continue;

                var series = vm.AlternativeText;

                switch (vm.Name)
                {
                    case "POWER_USER_SANKEY_CHART_SERIE_SHAPE":
                    case "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE":
                    case "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE":
                        {
                            var serieVm = new PuSerieViewModel()
                            {
                                Serie = series.Deserialize<PowerUser.Model.Charts.PuSerie>()
                            };

                            // Here continue moves on to the next shape in the foreach, skipping
                            // shapes of other series.
                            if (serieVm.Serie.Id != CurrentSerieVm.Serie.Id)
                                continue;

                            vm.FillForeColor = fillForeColor;
                            vm.FontFillForeColor = fontFillForeColor;
                            vm.FontItalic = isItalic ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;
                            vm.FontBold = isBold ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;

                            // A size below 1, such as 0, leaves the existing font size unchanged;
                            // a size of 11.5 would be applied.
                            if (labelSize >= 1)
                                vm.FontSize = labelSize;

                            break;
                        }
                    // Connectors take only the fill colour, applied as their line colour.
                    case "POWER_USER_SANKEY_CHART_CONNECTOR_SHAPE":
                        {
                            var serieVm = new PuSerieViewModel()
                            {
                                Serie = series.Deserialize<PowerUser.Model.Charts.PuSerie>()
                            };

                            if (serieVm.Serie.Id != CurrentSerieVm.Serie.Id)
                                continue;

                            vm.LineForeColor = fillForeColor;
                            break;
                        }
                }
            }

            // Notifies the bindings of the font properties once all shapes have been changed.
            RaisePropertyChangedMvvmLight(nameof(IsBold));
            RaisePropertyChangedMvvmLight(nameof(IsItalic));
            RaisePropertyChangedMvvmLight(nameof(LabelSize));
        }

        /// <summary>
        /// Rewrites the text of series, category and label shapes from the current number-format
        /// and totals flags. Each flag argument switches one group of shapes on, and
        /// TryUpdateShapes receives the totals flag.
        /// </summary>
        protected override void UpdateShapes(bool updateSeries, bool updateMarkets, bool updateTotals, bool updateLabels)
        {
            //find sort the relevant shapes by selected series guid info
            foreach (PowerUser.Model.OfficeShape vm in _shape.GroupItems)
            {
                // Immutable shapes are skipped before any update, including the totals update.
                if (SankeyManagerExcel.IsImmutableShape(vm)) continue;

                // Called before the name switch, so shapes whose group flag is off still reach the
                // totals update.
                TryUpdateShapes(vm, updateTotals);

                switch (vm.Name)
                {
                    case "POWER_USER_SANKEY_CHART_SERIE_SHAPE":
                        {
                            if (!updateSeries) continue;

                            var serie = vm.AlternativeText.Deserialize<PowerUser.Model.Charts.PuSerie>();
                            // The name is taken from the shape through ChartManager and replaces
                            // the one deserialized from AlternativeText before the text is built.
                            serie.Name = ChartManager.GetMarketName(vm);
                            vm.Text = ChartManager.GetMarketShapeText(serie, true, _excelChartsTotalsSeriesValuesNumberIsChecked, _excelChartsNumberFormatsDecimalsValues,
                                _excelChartsTotalsSeriesPercentageIsChecked, _excelChartsNumberFormatsDecimalsPercentage, _excelChartsNumberFormatsThousandsSeparatorIsChecked);
                            break;
                        }
                    // Category shapes use the category value and percentage flags in place of the
                    // series flags.
                    case "POWER_USER_SANKEY_CHART_CATEGORY_SHAPE":
                        {
                            if (!updateMarkets) continue;
                            var market = vm.AlternativeText.Deserialize<PowerUser.Model.Charts.PuSerie>();
                            market.Name = ChartManager.GetMarketName(vm);
                            vm.Text = ChartManager.GetMarketShapeText(market, true, _excelChartsTotalsCategoryValuesNumberIsChecked, _excelChartsNumberFormatsDecimalsValues,
                                _excelChartsTotalsCategoryPercentageIsChecked, _excelChartsNumberFormatsDecimalsPercentage, _excelChartsNumberFormatsThousandsSeparatorIsChecked);
                            break;
                        }
                    // Sub-series and sub-category shapes are labelled from the Value and
                    // Percentage stored in their AlternativeText, using the labels flags.
                    case "POWER_USER_SANKEY_CHART_SUB_SERIE_SHAPE":
                    case "POWER_USER_SANKEY_CHART_SUB_CATEGORY_SHAPE":
                        {
                            if (!updateLabels) continue;

                            var alternativeText = vm.AlternativeText;
                            var dataNode = alternativeText.Deserialize<PowerUser.Model.Charts.PuSerie>();

                            var value = dataNode.Value;
                            var percentage = dataNode.Percentage;

                            if (_excelChartsTotalsLabelsValuesNumberIsChecked)
                            {
                                vm.Text = ChartManager.GetWeightValue(value, _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues);
                            }

                            // GetDataShapeText combines value and percentage according to the two
                            // labels flags and sets the shape's final text.
                            vm.Text = ChartManager.GetDataShapeText(value, _excelChartsTotalsLabelsValuesNumberIsChecked, _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues,
                                percentage, _excelChartsTotalsLabelsPercentageIsChecked, _excelChartsNumberFormatsDecimalsPercentage);
                            break;
                        }
                }
            }
        }
    }
}
