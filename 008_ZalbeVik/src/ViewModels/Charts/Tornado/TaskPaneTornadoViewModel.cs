/*
 * Drives the task pane for a tornado chart drawn as a group of Excel shapes, mapping the group's
 * stored settings onto the pane and pushing pane edits back onto the shapes. RefreshDatas asks for
 * a new data range and hands it to DoRefresh, which rebuilds the chart, deletes the old group and
 * calls Initialize on the new one. Initialize reads the selected group's settings into the pane
 * and selects the current series. Update restyles the data and data label shapes of the current
 * series, and UpdateShapes rewrites series, category and data label text from the format flags.
 * All members share the _shape field, tell shape roles apart by Name and read series data from
 * each shape's AlternativeText.
 */
using PowerUser.Model.Charts.Tornado;
using PowerUser.ViewModels.Interfaces;
using ZalbeVik.Model;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Tornado;
using System;
using System.Diagnostics;
using System.Windows.Input;
using Excel = Microsoft.Office.Interop.Excel;
using PowerUser.Model.Charts;
using PuCommon.Model.Helpers;
using PuCommon.Views.Helpers;

namespace ZalbeVik.ViewModels.Charts.Tornado
{
    /// <summary>
    /// Tornado-specific overrides of the shared chart pane base, delegating chart knowledge to the
    /// TornadoManagerExcel singleton.
    /// </summary>
    public class TaskPaneTornadoViewModel : TaskPaneChartsBase, IChartSettings, ISupportHelpButton
    {
        #region Globals        

        /// <summary>
        /// Created on the first read of HelpCommand and reused after that.
        /// </summary>
        private CustomRelayCommand _helpCommand;

        #endregion

        /// <summary>
        /// Answers from TornadoManagerExcel, so the base type's name-based lookups of the total
        /// shape use the tornado naming.
        /// </summary>
        protected override string TotalChartShapeName
        {
            get { return TornadoManagerExcel.Instance.TotalChartShapeName; }
        }

        /// <summary>
        /// Border shapes are recognised by name through TornadoManagerExcel, the same way as the
        /// total shape above.
        /// </summary>
        protected override bool IsBorderShape(string shapeName)
        {
            return TornadoManagerExcel.Instance.IsBorderShape(shapeName);
        }

        /// <summary>
        /// Offers the range the chart was last built from as the default selection and passes the
        /// user's answer to DoRefresh, with pane refresh requested.
        /// </summary>
        protected override void RefreshDatas()
        {
            var address = ChartManagerExcel.GetHistoricalRange<PowerUser.Model.ChartShapeGroup>(_shape, out var sheetName);

            // Without a recorded source range no prompt is shown and nothing changes.
            if (address == null)
                return;

            // Single quotes in the sheet name are doubled inside the quoted reference, so a sheet
            // named Q'1 with range A1:C5 becomes 'Q''1'!A1:C5.
            var userRange = TornadoManagerExcel.Instance.SelectRange(ChartManager.SelectDataSourcePrompt, TornadoManagerExcel.Instance.RangeSelectionTitle,
                $"'{sheetName.Replace("'", "''")}'!{address.Address}");

            DoRefresh(sheetName, userRange, true);
        }

        /// <summary>
        /// Rebuilds the chart from userRange. dataSheetName names the sheet holding the data, and
        /// shouldRefreshPane is stored on the settings before creation. A null range returns at
        /// once, but the finally block still reactivates the starting sheet and turns redraw back
        /// on.
        /// </summary>
        private void DoRefresh(string dataSheetName, PuRange userRange, bool shouldRefreshPane)
        {
            //keep the current sheet active (sometimes it jumps to the newly shaped sheet)
            var sheetName = ConstantsExcel.Instance.ActiveSheet.Name;

            try
            {
                if (userRange == null)
                    return;

                // Screen redraw is paused for the rebuild and switched back on in finally,
                // whichever path leaves the try.
                ConstantsExcel.Instance.Application.ScreenUpdating = false;

                var settings = TornadoManagerExcel.Instance.GetChartSettings<TornadoChartSettings>(_shape);
                // Carried on the settings object, so CreateChart receives it together with the
                // rest of the group's settings.
                settings.ShouldRefreshPane = shouldRefreshPane;
                // Null when the group's parent is not a worksheet.
                var shapeName = (_shape.Parent as Excel.Worksheet)?.Name;

                var creationSuccessful = TornadoManagerExcel.Instance.CreateChart(settings, dataSheetName, shapeName, userRange);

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

            // The settings carry their own Shape, which replaces the selected shape as _shape on
            // the next line.
            var settings = TornadoManagerExcel.Instance.Initialize<TornadoChartSettings>(_shape);

            RangeAddress = settings.RangeAddress;
            _shape = settings.Shape;
            // Set through the backing field rather than a property, so assigning it raises no
            // change notification here.
            _excelChartTitle = settings.ExcelChartTitle;
            NewHexaColor = settings.NewHexaColor;
            NewHexaColor2 = settings.NewHexaColor2;
            // The series index is restored before the series list, and the same stored index is
            // then passed to the selection call.
            _currentSeriesIndex = settings.CurrentSeriesIndex;
            Series = new System.Collections.ObjectModel.ObservableCollection<PowerUser.ViewModels.Charts.PuSerieViewModel>(settings.Series);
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
        /// Lazily creates one command that opens the tornado help article through Process.Start;
        /// later reads return the same instance.
        /// </summary>
        public ICommand HelpCommand
        {
            get { return _helpCommand ?? (_helpCommand = new CustomRelayCommand(() => { Process.Start("https://support.vendor.example/support/solutions/articles/80001021631-tornado-charts"); })); }
        }

        /// <summary>
        /// Rereads the group's settings on every selection change, looks up the series info for the
        /// chosen index, and passes both to the base overload.
        /// </summary>
        public override void OnSeriesSelectionChange(int selectedIndex)
        {
            var settings = TornadoManagerExcel.Instance.Initialize<TornadoChartSettings>(_shape);
            var serieInfos = TornadoManagerExcel.Instance.GetSerieInfos(settings, selectedIndex);

            OnSeriesSelectionChange(selectedIndex, serieInfos);
        }

        /// <summary>
        /// Applies label font settings to data label shapes and the fill colour to data shapes,
        /// only for the current series. Each shape's AlternativeText holds a PuSeries whose Serie1
        /// Id is compared with CurrentSerieVm.
        /// </summary>
        protected override void Update(string fillHexaColor, string labelHexaColor, bool isBold, bool isItalic, float labelSize)
        {
            var fillForeColor = new PuCommon.Model.PuColor(fillHexaColor);
            var fontFillForeColor = new PuCommon.Model.PuColor(labelHexaColor);

            //find sort the relevant shapes by selected series guid info
            foreach (PowerUser.Model.OfficeShape vm in _shape.GroupItems)
            {
                // Only the two data shape names are handled; every other member of the group is
                // left unchanged.
                switch (vm.Name)
                {
                    case "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE":
                        {
                            var series = vm.AlternativeText;

                            var serieVm = new PowerUser.ViewModels.Charts.PuSerieViewModel()
                            {
                                Serie = series.Deserialize<PuSeries>().Serie1
                            };

                            // Here continue moves on to the next shape in the foreach, skipping
                            // labels of other series.
                            if (serieVm.Serie.Id != CurrentSerieVm.Serie.Id)
                                continue;

                            vm.FontFillForeColor = fontFillForeColor;
                            vm.FontItalic = isItalic ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;
                            vm.FontBold = isBold ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;

                            // A size below 1, such as 0, leaves the existing font size unchanged;
                            // a size of 11.5 would be applied.
                            if (labelSize >= 1)
                                vm.FontSize = labelSize;

                            break;
                        }
                    case "POWER_USER_TORNADO_CHART_DATA_SHAPE":
                        {
                            var series = vm.AlternativeText;
                            var serieVm = new PowerUser.ViewModels.Charts.PuSerieViewModel()
                            {
                                Serie = series.Deserialize<PuSeries>().Serie1
                            };

                            if (serieVm.Serie.Id != CurrentSerieVm.Serie.Id)
                                continue;

                            // Data shapes take only the fill colour; the label colour and font
                            // settings go to the label shapes above.
                            vm.FillForeColor = fillForeColor;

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
        /// Rewrites series, category label and data label text from the format flags. The whole
        /// loop sits inside one try, so an exception on one shape is logged and the shapes after it
        /// are left unchanged.
        /// </summary>
        protected override void UpdateShapes(bool updateSeries, bool updateMarkets, bool updateTotals, bool updateLabels)
        {
            try
            {
                //find sort the relevant shapes by selected series guid info
                foreach (PowerUser.Model.OfficeShape vm in _shape.GroupItems)
                {
                    // Every group member reaches TryUpdateShapes before the name switch, including
                    // shapes the switch then skips.
                    TryUpdateShapes(vm, updateTotals);

                    switch (vm.Name)
                    {
                        case "POWER_USER_TORNADO_CHART_SERIE_SHAPE":
                            {
                                if (!updateSeries) continue;

                                var serie = vm.AlternativeText.Deserialize<PowerUser.Model.Charts.PuSerie>();
                                // The name is taken from the shape through ChartManager and
                                // replaces the one deserialized from AlternativeText before the
                                // text is built.
                                serie.Name = ChartManager.GetSerieName(vm);
                                vm.Text = ChartManager.GetSerieShapeText(serie, _excelChartsTotalsSeriesValuesNumberIsChecked, _excelChartsNumberFormatsDecimalsValues,
                                    _excelChartsTotalsSeriesPercentageIsChecked, _excelChartsNumberFormatsDecimalsPercentage, _excelChartsNumberFormatsThousandsSeparatorIsChecked);
                                break;
                            }
                        case "POWER_USER_TORNADO_CHART_CATEGORY_LABEL_SHAPE":
                            {
                                if (!updateMarkets) continue;
                                // Category labels are made visible each time their text is
                                // rewritten.
                                vm.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                                var market = vm.AlternativeText.Deserialize<PowerUser.Model.Charts.PuSerie>();
                                market.Name = ChartManager.GetMarketName(vm);
                                vm.Text = ChartManager.GetMarketShapeText(market, true, _excelChartsTotalsCategoryValuesNumberIsChecked, _excelChartsNumberFormatsDecimalsValues,
                                    _excelChartsTotalsCategoryPercentageIsChecked, _excelChartsNumberFormatsDecimalsPercentage, _excelChartsNumberFormatsThousandsSeparatorIsChecked);
                                break;
                            }
                        case "POWER_USER_TORNADO_CHART_DATA_LABEL_SHAPE":
                            {
                                if (!updateLabels) continue;

                                var alternativeText = vm.AlternativeText;
                                // Data labels read the DataSerie part of the stored PuSeries; a
                                // label without one is skipped.
                                var dataNode = alternativeText.Deserialize<PowerUser.Model.Charts.PuSeries>().DataSerie;

                                if (dataNode == null)
                                    continue;

                                var value = dataNode.Value;
                                var percentage = dataNode.Percentage;

                                if (_excelChartsTotalsLabelsValuesNumberIsChecked)
                                {
                                    vm.Text = ChartManager.GetWeightValue(value, _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues);
                                }

                                // GetDataShapeText combines value and percentage according to the
                                // two labels flags and sets the shape's final text.
                                vm.Text = ChartManager.GetDataShapeText(value, _excelChartsTotalsLabelsValuesNumberIsChecked, _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues,
                                    percentage, _excelChartsTotalsLabelsPercentageIsChecked, _excelChartsNumberFormatsDecimalsPercentage);

                                // Word wrap is turned off and the shape resizes to fit its text,
                                // so the new label stays on one line at its full width.
                                vm.WordWrap = Microsoft.Office.Core.MsoTriState.msoFalse;
                                vm.AutoSize = Microsoft.Office.Core.MsoAutoSize.msoAutoSizeShapeToFitText;

                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
    }
}
