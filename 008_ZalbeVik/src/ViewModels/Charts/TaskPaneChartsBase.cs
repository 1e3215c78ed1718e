/*
 * Abstract base view model for a task pane that edits one chart built as a group of Office shapes
 * held in _shape. It exposes bound properties for label formatting, border style and the totals
 * and number-format toggles. Each setter stores its value through SetProperty and then pushes the
 * change onto the shapes through the abstract Update or UpdateShapes, or through SetBorders.
 * Exceptions from that push are logged, not rethrown. Derived classes supply the shape naming, the
 * refresh and the per-series selection logic. The protected OnSeriesSelectionChange overload loads
 * a series' saved settings into the pane without writing anything back to the shapes.
 */
using PowerUser.ViewModels;
using PowerUser.ViewModels.Charts;
using PowerUser.ViewModels.Interfaces.Colors;
using ZalbeVik.Model;
using PowerUser.Model.Charts;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Model.Resources;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;
using Microsoft.Office.Core;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ZalbeVik.Model.Charts;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using PowerUser.Model;
using System.Windows.Media;

namespace ZalbeVik.ViewModels.Charts
{
    public abstract class TaskPaneChartsBase : MainViewModel, IButtonColorPalette, IButtonColorPalette2, IChartSettings
    {
        /// <summary>
        /// The grouped chart shape being edited. SetBorders and SaveExcelChartTitleCommand walk its
        /// GroupItems, and GoToRangeAddressCommand reads its AlternativeText as a serialized
        /// ChartShapeGroup. Nothing in this class assigns it, yet every member that uses it
        /// dereferences it directly, so it must be non-null first.
        /// </summary>
        protected OfficeShape _shape;

        #region MainView Properties

        /// <summary>
        /// This image getter and the four after it call ResourcesManager.GetImageSource on every
        /// read, and nothing is cached here.
        /// </summary>
        public ImageSource SelectSourceImage
        {
            get { return ResourcesManager.GetImageSource("ChartEditDataSource.png"); }
        }

        public ImageSource BoldImage
        {
            get { return ResourcesManager.GetImageSource("Bold.png"); }
        }

        public ImageSource ItalicImage
        {
            get { return ResourcesManager.GetImageSource("Italic.png"); }
        }

        public ImageSource ChartsImage
        {
            get { return ResourcesManager.GetImageSource("ExcelChartsIsChecked.png"); }
        }

        public ImageSource SeriesImage
        {
            get { return ResourcesManager.GetImageSource("ChartSeriesIsChecked.png"); }
        }

        /// <summary>
        /// The base class reports every totals and percentage option as available. Derived classes
        /// can override any of these three flags individually.
        /// </summary>
        public virtual bool IsChartWithTotalsChartValues { get { return true; } }
        public virtual bool IsChartWithTotalsSeriesValues { get { return true; } }
        public virtual bool IsChartWithPercentageValue { get { return true; } }
        bool _isChartsChecked = true;
        public bool IsChartsChecked
        {
            get { return _isChartsChecked; }
            set { SetProperty(() => IsChartsChecked, ref _isChartsChecked, value); }
        }

        bool _isSeriesChecked;
        public bool IsSeriesChecked
        {
            get { return _isSeriesChecked; }
            set { SetProperty(() => IsSeriesChecked, ref _isSeriesChecked, value); }
        }

        protected string _excelChartTitle;
        public string ExcelChartTitle
        {
            get { return _excelChartTitle; }
            set { SetProperty(() => ExcelChartTitle, ref _excelChartTitle, value); }
        }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        string _rangeAddress = string.Empty;
        public string RangeAddress
        {
            get { return _rangeAddress; }
            set { SetProperty(() => RangeAddress, ref _rangeAddress, value); }
        }

        /// <summary>
        /// The three border flags act as a choice of one. Setting one to true applies that style to
        /// the border shapes. Setting one to false only stores the value and leaves the shapes as
        /// they are.
        /// </summary>
        bool _excelChartIsBlackBordersChecked;
        public bool ExcelChartIsBlackBordersChecked
        {
            get { return _excelChartIsBlackBordersChecked; }
            set
            {
                try
                {
                    // SetProperty runs before SetBorders, so the stored flag and the UI change
                    // even if SetBorders then throws. The exception is only logged.
                    SetProperty(() => ExcelChartIsBlackBordersChecked, ref _excelChartIsBlackBordersChecked, value);
                    if (value)
                    {
                        SetBorders(true, false, false);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        bool _excelChartIsWhiteBordersChecked;
        public bool ExcelChartIsWhiteBordersChecked
        {
            get { return _excelChartIsWhiteBordersChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartIsWhiteBordersChecked, ref _excelChartIsWhiteBordersChecked, value);
                    if (value)
                    {
                        SetBorders(false, true, false);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        bool _excelChartIsNoneBordersChecked;
        public bool ExcelChartIsNoneBordersChecked
        {
            get { return _excelChartIsNoneBordersChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartIsNoneBordersChecked, ref _excelChartIsNoneBordersChecked, value);
                    if (value)
                    {
                        SetBorders(false, false, true);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        /// <summary>
        /// The fill colour as a hex string, passed to Update as fillHexaColor. NewHexaColor2 below
        /// carries the label colour the same way.
        /// </summary>
        string _newHexaColor;
        public string NewHexaColor
        {
            get { return _newHexaColor; }
            set { SetProperty(() => NewHexaColor, ref _newHexaColor, value); }
        }

        string _newHexaColor2;
        public string NewHexaColor2
        {
            get { return _newHexaColor2; }
            set { SetProperty(() => NewHexaColor2, ref _newHexaColor2, value); }
        }

        ObservableCollection<PuSerieViewModel> _series;
        public ObservableCollection<PuSerieViewModel> Series
        {
            get { return _series; }
            set { SetProperty(() => Series, ref _series, value); }
        }

        ObservableCollection<float> _labelSizes;
        public ObservableCollection<float> LabelSizes
        {
            get
            {
                // The list is built lazily on first read with 16 default point sizes, from 8 to
                // 72. It is only replaced if the setter assigns another collection.
                return _labelSizes ?? (_labelSizes = new ObservableCollection<float>() { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 });
            }
            set { SetProperty(() => LabelSizes, ref _labelSizes, value); }
        }

        protected float _labelSize;
        public float LabelSize
        {
            get { return _labelSize; }
            set
            {
                try
                {
                    // Update runs after every assignment, whatever SetProperty decided, and it
                    // receives all five current formatting values. A size change therefore also
                    // reapplies both colours, bold and italic.
                    SetProperty(() => LabelSize, ref _labelSize, value);
                    Update(NewHexaColor, NewHexaColor2, IsBold, IsItalic, LabelSize);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        /// <summary>
        /// The backing fields for IsBold, IsItalic and LabelSize are protected so that
        /// OnSeriesSelectionChange can write them directly. That way it loads a series without
        /// triggering Update.
        /// </summary>
        protected bool _isBold;
        public bool IsBold
        {
            get { return _isBold; }
            set
            {
                try
                {
                    SetProperty(() => IsBold, ref _isBold, value);
                    Update(NewHexaColor, NewHexaColor2, IsBold, IsItalic, LabelSize);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _isItalic;
        public bool IsItalic
        {
            get { return _isItalic; }
            set
            {
                try
                {
                    SetProperty(() => IsItalic, ref _isItalic, value);
                    Update(NewHexaColor, NewHexaColor2, IsBold, IsItalic, LabelSize);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsTotalsSeriesValuesNumberIsChecked;
        public bool ExcelChartsTotalsSeriesValuesNumberIsChecked
        {
            get { return _excelChartsTotalsSeriesValuesNumberIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsTotalsSeriesValuesNumberIsChecked, ref _excelChartsTotalsSeriesValuesNumberIsChecked, value);
                    // Each totals toggle refreshes only the group it affects. The two series
                    // toggles pass updateSeries, the chart-values toggle passes updateTotals, the
                    // two category toggles pass updateMarkets and the two label toggles pass
                    // updateLabels.
                    UpdateShapes(updateSeries: true, updateMarkets: false, updateTotals: false, updateLabels: false);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsTotalsSeriesPercentageIsChecked;
        public bool ExcelChartsTotalsSeriesPercentageIsChecked
        {
            get { return _excelChartsTotalsSeriesPercentageIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsTotalsSeriesPercentageIsChecked, ref _excelChartsTotalsSeriesPercentageIsChecked, value);
                    UpdateShapes(updateSeries: true, updateMarkets: false, updateTotals: false, updateLabels: false);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsTotalsChartValuesNumberIsChecked;
        public bool ExcelChartsTotalsChartValuesNumberIsChecked
        {
            get { return _excelChartsTotalsChartValuesNumberIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsTotalsChartValuesNumberIsChecked, ref _excelChartsTotalsChartValuesNumberIsChecked, value);
                    UpdateShapes(updateSeries: false, updateMarkets: false, updateTotals: true, updateLabels: false);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsTotalsCategoryValuesNumberIsChecked;
        public bool ExcelChartsTotalsCategoryValuesNumberIsChecked
        {
            get { return _excelChartsTotalsCategoryValuesNumberIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsTotalsCategoryValuesNumberIsChecked, ref _excelChartsTotalsCategoryValuesNumberIsChecked, value);
                    UpdateShapes(updateSeries: false, updateMarkets: true, updateTotals: false, updateLabels: false);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsTotalsCategoryPercentageIsChecked;
        public bool ExcelChartsTotalsCategoryPercentageIsChecked
        {
            get { return _excelChartsTotalsCategoryPercentageIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsTotalsCategoryPercentageIsChecked, ref _excelChartsTotalsCategoryPercentageIsChecked, value);
                    UpdateShapes(updateSeries: false, updateMarkets: true, updateTotals: false, updateLabels: false);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsTotalsLabelsValuesNumberIsChecked;
        public bool ExcelChartsTotalsLabelsValuesNumberIsChecked
        {
            get { return _excelChartsTotalsLabelsValuesNumberIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsTotalsLabelsValuesNumberIsChecked, ref _excelChartsTotalsLabelsValuesNumberIsChecked, value);
                    UpdateShapes(updateSeries: false, updateMarkets: false, updateTotals: false, updateLabels: true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsTotalsLabelsPercentageIsChecked;
        public bool ExcelChartsTotalsLabelsPercentageIsChecked
        {
            get { return _excelChartsTotalsLabelsPercentageIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsTotalsLabelsPercentageIsChecked, ref _excelChartsTotalsLabelsPercentageIsChecked, value);
                    UpdateShapes(updateSeries: false, updateMarkets: false, updateTotals: false, updateLabels: true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected int _excelChartsNumberFormatsDecimalsValues;
        public int ExcelChartsNumberFormatsDecimalsValues
        {
            get { return _excelChartsNumberFormatsDecimalsValues; }
            set
            {
                try
                {
                    // Decimal places and the thousands separator apply to every kind of label.
                    // These three setters therefore ask UpdateShapes to refresh all four groups at
                    // once.
                    SetProperty(() => ExcelChartsNumberFormatsDecimalsValues, ref _excelChartsNumberFormatsDecimalsValues, value);
                    UpdateShapes(updateSeries: true, updateMarkets: true, updateTotals: true, updateLabels: true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected int _excelChartsNumberFormatsDecimalsPercentage;
        public int ExcelChartsNumberFormatsDecimalsPercentage
        {
            get { return _excelChartsNumberFormatsDecimalsPercentage; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsNumberFormatsDecimalsPercentage, ref _excelChartsNumberFormatsDecimalsPercentage, value);
                    UpdateShapes(updateSeries: true, updateMarkets: true, updateTotals: true, updateLabels: true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        protected bool _excelChartsNumberFormatsThousandsSeparatorIsChecked;
        public bool ExcelChartsNumberFormatsThousandsSeparatorIsChecked
        {
            get { return _excelChartsNumberFormatsThousandsSeparatorIsChecked; }
            set
            {
                try
                {
                    SetProperty(() => ExcelChartsNumberFormatsThousandsSeparatorIsChecked, ref _excelChartsNumberFormatsThousandsSeparatorIsChecked, value);
                    UpdateShapes(updateSeries: true, updateMarkets: true, updateTotals: true, updateLabels: true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        /// <summary>
        /// The index into Series for the series being edited. CurrentSerieVm indexes Series with it
        /// directly, so Series must be non-null and the index must lie in range, or the getter
        /// throws.
        /// </summary>
        protected int _currentSeriesIndex;
        public PuSerieViewModel CurrentSerieVm
        {
            get { return Series[_currentSeriesIndex]; }
        }

        #endregion

        #region MainView Commands
        CustomRelayCommand _refreshDatasCommand;
        public ICommand RefreshDatasCommand
        {
            // Each command is created on first read and then cached in its field, so bindings
            // always receive the same instance.
            get { return _refreshDatasCommand ?? (_refreshDatasCommand = new CustomRelayCommand(RefreshDatas)); }
        }

        CustomRelayCommand _goToRangeAddressCommand;
        public ICommand GoToRangeAddressCommand
        {
            get
            {
                return _goToRangeAddressCommand ?? (_goToRangeAddressCommand = new CustomRelayCommand(
                       () =>
                       {
                           // The range name is stored in the group's alternative text. ExcelChart
                           // resolves it to a range and also returns the name of the sheet that
                           // holds it.
                           ChartShapeGroup chartShape = _shape.AlternativeText.Deserialize<ChartShapeGroup>();
                           string sheetName;
                           // The owning sheet is activated before range.Select, because Excel only
                           // selects a range on the active sheet. This command has no try/catch,
                           // so its exceptions reach the command infrastructure.
                           PuRange range = ExcelChart.Instance.GetRange(chartShape.RangeName, out sheetName);
                           ((dynamic)ConstantsExcel.Instance.Application.ActiveWorkbook.Sheets[sheetName]).Activate();
                           range.Select();
                       }));
            }
        }

        CustomRelayCommand<int> _comboBoxSeriesSelectionChanged;
        public ICommand ComboBoxSeriesSelectionChanged
        {
            get
            {
                return _comboBoxSeriesSelectionChanged ?? (_comboBoxSeriesSelectionChanged = new CustomRelayCommand<int>(
                    (int selectedIndex) =>
                    {
                        try
                        {
                            // The combo box's selected index goes to the abstract
                            // OnSeriesSelectionChange. Any exception it raises is logged, and the
                            // selection stays as it was.
                            OnSeriesSelectionChange(selectedIndex);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                    }));
            }
        }

        CustomRelayCommand _newColorCommand;

        public ICommand NewColorCommand
        {
            get
            {
                return _newColorCommand ?? (_newColorCommand = new CustomRelayCommand(
                       () =>
                       {
                           try
                           {
                               // If no colour comes back, neither the stored colour nor the shapes
                               // change.
                               var currentColor = PowerUser.Model.Helpers.OfficeGlobals.Instance.ColorHelper.GetCurrentColor(true);
                               if (currentColor != null)
                               {
                                   // The new hex value is stored before Update so that Update
                                   // receives the new fill colour. The current series view model
                                   // then gets a matching PuColorViewModel, which keeps the
                                   // per-series state in step with the shapes.
                                   NewHexaColor = currentColor.Color.GetHexadecimal();
                                   Update(NewHexaColor, NewHexaColor2, IsBold, IsItalic, LabelSize);
                                   CurrentSerieVm.FillColor = new PuColorViewModel(new PuColor(NewHexaColor));
                               }
                           }
                           catch (Exception ex)
                           {
                               LogHelper.Error(ex);
                           }
                       }));
            }
        }

        CustomRelayCommand _newColorCommand2;
        public ICommand NewColorCommand2
        {
            get
            {
                return _newColorCommand2 ?? (_newColorCommand2 = new CustomRelayCommand(
                       () =>
                       {
                           try
                           {
                               var currentColor = PowerUser.Model.Helpers.OfficeGlobals.Instance.ColorHelper.GetCurrentColor(true);
                               if (currentColor != null)
                               {
                                   // Mirrors NewColorCommand for the label colour. NewHexaColor2
                                   // is set first, Update then reapplies both colours, and the
                                   // current series' LabelColor is replaced.
                                   NewHexaColor2 = currentColor.Color.GetHexadecimal();
                                   Update(NewHexaColor, NewHexaColor2, IsBold, IsItalic, LabelSize);
                                   CurrentSerieVm.LabelColor = new PuColorViewModel(new PuColor(NewHexaColor2));
                               }
                           }
                           catch (Exception ex)
                           {
                               LogHelper.Error(ex);
                           }
                       }));
            }
        }

        CustomRelayCommand _saveExcelChartTitleCommand;
        public ICommand SaveExcelChartTitleCommand
        {
            get
            {
                return _saveExcelChartTitleCommand ?? (_saveExcelChartTitleCommand = new CustomRelayCommand(
                       () =>
                       {
                           // Only the shape whose name equals TotalChartShapeName is touched. Its
                           // stored PuSerie is deserialized, renamed to ExcelChartTitle, and used
                           // to regenerate the visible text with the current chart-values and
                           // number-format settings. The renamed PuSerie is not serialized back,
                           // so the alternative text keeps its earlier name.
                           foreach (OfficeShape officeShape in _shape.GroupItems)
                           {
                               string alternativeText = officeShape.AlternativeText;
                               if (officeShape.Name == TotalChartShapeName)
                               {
                                   PuSerie puSerie = alternativeText.Deserialize<PuSerie>();
                                   puSerie.Name = ExcelChartTitle;
                                   officeShape.Text = ChartManager.GetTotalShapeText(puSerie, _excelChartsTotalsChartValuesNumberIsChecked, _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues);
                               }
                           }
                       }));
            }
        }
        #endregion

        #region MainView Methods

        /// <summary>
        /// The contract for derived classes: the name of the totals shape, which shapes count as
        /// borders, how a selected series is loaded, how data is refreshed, and how formatting and
        /// label groups are written to the shapes.
        /// </summary>
        protected abstract string TotalChartShapeName { get; }
        protected abstract bool IsBorderShape(string shapeName);
        public abstract void OnSeriesSelectionChange(int selectedIndex);

        protected abstract void RefreshDatas();
        protected abstract void Update(string fillHexaColor, string labelHexaColor, bool isBold, bool isItalic, float labelSize);
        protected abstract void UpdateShapes(bool updateSeries, bool updateMarkets, bool updateTotals, bool updateLabels);

        /// <summary>
        /// The three flags are tested independently, not as else-if branches. For example, isBlack
        /// and isWhite both true leave a visible white line, and isNone together with either one
        /// hides the line. The border setters always pass exactly one true flag.
        /// </summary>
        protected void SetBorders(bool isBlack, bool isWhite, bool isNone)
        {
            foreach (OfficeShape officeShape in _shape.GroupItems)
            {
                // Shapes that IsBorderShape rejects are skipped, so labels and totals keep their
                // own line settings.
                if (IsBorderShape(officeShape.Name))
                {
                    if (isBlack)
                    {
                        officeShape.LineVisible = MsoTriState.msoTrue;
                        officeShape.LineForeColor = ColorHelper.BLACK_COLOR;
                    }

                    if (isWhite)
                    {
                        officeShape.LineVisible = MsoTriState.msoTrue;
                        officeShape.LineForeColor = ColorHelper.WHITE_COLOR;
                    }

                    if (isNone)
                    {
                        officeShape.LineVisible = MsoTriState.msoFalse;
                    }
                }
            }
        }

        /// <summary>
        /// A helper for derived UpdateShapes loops. It changes only the totals shape and only when
        /// updateTotals is true, so it does nothing for any other shape or flag.
        /// </summary>
        protected void TryUpdateShapes(OfficeShape officeShape, bool updateTotals)
        {
            if (officeShape.Name == TotalChartShapeName)
            {
                if (updateTotals)
                {
                    PuSerie puSerie = officeShape.AlternativeText.Deserialize<PuSerie>();
                    // The name comes from ChartManager.GetTotalName for this shape, not from
                    // ExcelChartTitle as in SaveExcelChartTitleCommand.
                    puSerie.Name = ChartManager.GetTotalName(officeShape);
                    // The text uses the chart-values toggle, the thousands separator and the
                    // values decimals. The percentage-decimals setting does not feed into it.
                    officeShape.Text = ChartManager.GetTotalShapeText(puSerie, _excelChartsTotalsChartValuesNumberIsChecked, _excelChartsNumberFormatsThousandsSeparatorIsChecked, _excelChartsNumberFormatsDecimalsValues);
                }
            }
        }

        /// <summary>
        /// Loads one series' saved settings into the pane. If puSerieSettings is null, nothing
        /// changes, including _currentSeriesIndex.
        /// </summary>
        protected void OnSeriesSelectionChange(int selectedIndex, PuSerieSettings puSerieSettings)
        {
            if (puSerieSettings == null) return;

            // The index is set before CurrentSerieVm is announced, so bindings that re-read it
            // land on the newly selected series.
            _currentSeriesIndex = selectedIndex;
            // The colour setters only call SetProperty and never Update, so assigning them here
            // changes the UI without touching the shapes.
            NewHexaColor = puSerieSettings.FillColor.HexaColor;
            NewHexaColor2 = puSerieSettings.LabelColor.HexaColor;
            RaisePropertyChangedMvvmLight("Series");
            RaisePropertyChangedMvvmLight("CurrentSerieVm");

            // Writing the fields directly bypasses the setters, which would each call Update with
            // a mix of old and new values while the series is only partly loaded. The change
            // notifications below are raised by hand so the view still refreshes.
            _isBold = puSerieSettings.IsBold;
            _isItalic = puSerieSettings.IsItalic;
            _labelSize = puSerieSettings.LabelSize;
            // These notifications use literal property names, so renaming IsBold, IsItalic,
            // LabelSize, Series or CurrentSerieVm requires updating these strings to match.
            RaisePropertyChangedMvvmLight("IsBold");
            RaisePropertyChangedMvvmLight("IsItalic");
            RaisePropertyChangedMvvmLight("LabelSize");
        }
        #endregion
    }
}
