/*
 * Backs a dialog that builds Excel TEXTJOIN formulas over a chosen range and writes them beside or
 * below it. Initialize takes the starting range from the current selection and picks a default
 * direction. SelectRangeCommand lets the user pick another range while the dialog is hidden, and
 * the separator and option properties are bound to the view. OkCommand asks GetConcatenateResult
 * for a map of destination cell to formula, moving the destination outward while it would land on
 * cells that already hold data. It then writes the formulas, optionally turns them into plain
 * values, selects the output and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Excel;
using PowerUser.Model.Library.Filters;
using ZalbeVik.Model;
using ZalbeVik.Model.Formula;
using ZalbeVik.Model.Helpers.Extensions;
using ZalbeVik.Views;
using PuCommon.Model;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using PuCommon.Model.Interfaces;
using PuCommon.Properties;
using PuCommon.Model.Resources;
using PuCommon.Views.Helpers;
using LogHelper = PuCommon.Model.Helpers.LogHelper;

namespace ZalbeVik.ViewModels
{
    internal class ConcatenateViewModel : PuCommon.ViewModels.Common.MainViewModel, IOkCancelCommand
    {
        /// <summary>
        /// Only Initialize sets the view, so SelectRangeCommand needs Initialize to have run first,
        /// since it hides and reshows this view.
        /// </summary>
        private ConcatenateView _concatenateView = null;
        private bool _ignoreEmptyCells = false;
        /// <summary>
        /// When false, each written formula is replaced by its computed value right after it is
        /// set.
        /// </summary>
        private bool _concatenateAsFormula = true;
        /// <summary>
        /// The three Take flags pick the layout in GetConcatenateResult, which tests them in the
        /// order columns, rows, cells and uses the first that is true; with none true nothing is
        /// written.
        /// </summary>
        private bool _takeColumns = true;
        private bool _takeRows = false;
        private bool _takeCells = false;
        /// <summary>
        /// Initial text shown as the separator; the Separator value itself stays null until
        /// Initialize picks the first preset.
        /// </summary>
        private const string DEFAULT_SEPARATOR = ";";
        private FilterValue _separator;
        private string _separatorDisplayValue = DEFAULT_SEPARATOR;
        private PuRange _puRange = null;
        private CustomRelayCommand _selectRangeCommand;
        /// <summary>
        /// Upper bound on how far the output is pushed away from the range when destination cells
        /// already hold data.
        /// </summary>
        private const int MAX_OFFSET = 1000;
        private CustomRelayCommand _okCommand;

        public bool IgnoreEmptyCells
        {
            get => _ignoreEmptyCells;
            set => SetProperty(() => IgnoreEmptyCells, ref _ignoreEmptyCells, value);
        }

        public bool ConcatenateAsFormula
        {
            get => _concatenateAsFormula;
            set => SetProperty(() => ConcatenateAsFormula, ref _concatenateAsFormula, value);
        }

        public bool TakeColumns
        {
            get => _takeColumns;
            set => SetProperty(() => TakeColumns, ref _takeColumns, value);
        }

        public bool TakeRows
        {
            get => _takeRows;
            set => SetProperty(() => TakeRows, ref _takeRows, value);
        }

        public bool TakeCells
        {
            get => _takeCells;
            set => SetProperty(() => TakeCells, ref _takeCells, value);
        }

        /// <summary>
        /// Built fresh on each read. Each entry pairs the text put into the formula with the text
        /// the view shows, so line break, tab and space appear as visible symbols.
        /// </summary>
        public List<FilterValue> Separators =>
            new List<FilterValue>()
            {
                new FilterValue(";", ";"),
                new FilterValue("|", "|"),
                new FilterValue("-", "-"),
                new FilterValue("_", "_"),
                new FilterValue(",", ","),
                new FilterValue("*", "*"),
                new FilterValue(Environment.NewLine, "↵"),
                new FilterValue("\t", "↹"),
                new FilterValue(" ", "␣"),
            };

        public FilterValue Separator
        {
            get => _separator;
            set => SetProperty(() => Separator, ref _separator, value);
        }

        /// <summary>
        /// Sets the display text before the value. Every preset display value is in Separators, so
        /// the display setter creates no custom separator here, and the preset passed in becomes
        /// Separator.
        /// </summary>
        public void UpdateSeparator(FilterValue filterValue)
        {
            SeparatorDisplayValue = filterValue.DisplayValue;
            Separator = filterValue;
        }

        public string SeparatorDisplayValue
        {
            get => _separatorDisplayValue;
            set
            {
                // Null or empty input is ignored, so the previous separator is kept.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                SetProperty(() => SeparatorDisplayValue, ref _separatorDisplayValue, value);

                // Text that matches no preset symbol is taken literally as a custom separator. For
                // example, typing "/" makes "/" both the value and the display. A preset symbol
                // leaves Separator as it was set elsewhere.
                if (Separators.All(s => s.DisplayValue != value))
                {
                    Separator = new FilterValue(value, value);
                }
            }
        }

        public System.Windows.Media.ImageSource RangeImage => ResourcesManager.GetImageSource("FormatDate.png");

        public PuRange PuRange
        {
            get => _puRange;
            set
            {
                SetProperty(() => PuRange, ref _puRange, value);
                // Tells the view that CanExecute may have changed, so the OK button's enabled
                // state follows whether a range is set.
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }




        public ICommand SelectRangeCommand => _selectRangeCommand ?? (_selectRangeCommand = new CustomRelayCommand(() =>
        {
            try
            {
                // The view is hidden so the user can pick cells in the sheet. The finally block
                // shows it again as a dialog whether the pick succeeded, was cancelled (null) or
                // threw.
                _concatenateView.Hide();
                var puRange = WorksheetManager.Instance.SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_RANGE_TO_CONCATENATE,
                    Translations.SELECT_RANGE_TITLE_SELECT_THE_RANGE_TO_CONCATENATE);
                if (puRange == null)
                {
                    return;
                }
                PuRange = puRange;
                PuRange.Select();
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
            }
            finally 
            {
                _concatenateView.ShowDialog();
            }
        }));

        public void Initialize(ConcatenateView concatenateView)
        {
            // Must run before OK, since GetConcatenateResult reads Separator.Value.
            Separator = Separators[0];
            _concatenateView = concatenateView;

            var puRange = WorksheetManager.Instance.GetSelectedRange();
            if (puRange != null)
            {
                PuRange = puRange;
                // A single-column selection defaults to joining by rows, giving one result below
                // each column. Any other shape, including a single row, joins across columns with
                // one result per row to the right.
                if (PuRange.Columns == 1)
                {
                    TakeColumns = false;
                    TakeRows = true;
                }
                else if (PuRange.Rows == 1)
                {
                    TakeColumns = true;
                }
                else
                {
                    TakeColumns = true;
                }
            }
        }

        public ICommand OkCommand => _okCommand ?? (_okCommand = new CustomRelayCommand(() =>
        {
            try
            {
                string destinationRangeAddress = string.Empty;
                var dicResult = GetConcatenateResult(PuRange, ref destinationRangeAddress);

                // If any destination cell already holds a value, the output moves one column right
                // (or one row down when joining rows) at a time. For example, B2:D4 joined by
                // columns starts at column E; if E3 has data it tries F, then G. The loop stops at
                // the first free set or once offset passes MAX_OFFSET, and the last position tried
                // is used either way.
                if (dicResult.Keys.Any(puCell => puCell.HasValue))
                {
                    //take another range to process, as there are already cells with values.
                    int offset = 1;
                    dicResult = GetConcatenateResult(PuRange, ref destinationRangeAddress, offset);
                    while (dicResult.Keys.Any(puCell => puCell.HasValue) && offset <= MAX_OFFSET)
                    {
                        offset++;
                        dicResult = GetConcatenateResult(PuRange, ref destinationRangeAddress, offset);
                    }
                }

                var activeSheet = PuRange.Worksheet;

                foreach (var kvp in dicResult)
                {
                    var puCell = kvp.Key;
                    var value = kvp.Value;
                    ((Range)activeSheet.Cells[puCell.RowIndex, puCell.ColumnIndex]).SetFormula(value.ToString());
                    if (!ConcatenateAsFormula)
                    {
                        activeSheet.Cells[puCell.RowIndex, puCell.ColumnIndex] = activeSheet.Cells[puCell.RowIndex, puCell.ColumnIndex].Value2;
                    }
                }

                ((_Worksheet)activeSheet).Range[destinationRangeAddress].Select();
                FeatureUsageManager.Update("EXCEL.CONCATENATE_CELLS.CONCATENATE", 1);
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
            }
            finally
            {
                // The dialog closes even when the work fails; errors are only logged.
                Close?.Invoke();
            }
        }));

        public bool CanExecute => PuRange != null;

        /// <summary>
        /// Maps each destination cell to a TEXTJOIN formula and reports the destination block
        /// through the ref argument. endRow and endColumn are exclusive: for B2:D4, StartRow 2 +
        /// Rows 3 gives 5, and StartColumn 2 + Columns 3 gives 5 (column E). offset pushes the
        /// destination further right or down. Returns an empty map, leaving the ref argument
        /// unchanged, when the sheet is null or no mode flag is set.
        /// </summary>
        private Dictionary<PuCell, object> GetConcatenateResult(PuRange puRange, ref string destinationRangeAddress, int offset = 0)
        {
            var endRow = puRange.StartRow + puRange.Rows;
            var endColumn = puRange.StartColumn + puRange.Columns;
            Worksheet activeSheet = puRange.Worksheet;
            
            if (activeSheet == null)
            {
                LogHelper.Warning($"Worksheet of range {puRange.FullAddress} is null");
                return new Dictionary<PuCell, object>();
            }

            var dicResult = new Dictionary<PuCell, object>();

            if (TakeColumns)
            {
                //Do the concatenation by columns
                for (int i = puRange.StartRow; i < endRow; i++)
                {
                    // One result per source row, in the first column after the range plus offset;
                    // row 3 of B2:D4 joins B3:D3 into E3. GetRangeAddress is called with column,
                    // row, column, row.
                    var puCell = new ExcelCell(i, endColumn + offset);
                    var rangeAdress = PuRange.GetRangeAddress(puRange.StartColumn, i, endColumn - 1, i);
                    dicResult[puCell] = FormulaHelper.Instance.TextJoin(FormulaParamStr.Create(Separator.Value), IgnoreEmptyCells, FormulaParamAddress.Create(rangeAdress));
                }

                destinationRangeAddress = PuRange.GetRangeAddress(endColumn + offset, puRange.StartRow, endColumn + offset, endRow - 1);
            }
            else if (TakeRows)
            {
                //Do the concatenation by rows
                for (int i = puRange.StartColumn; i < endColumn; i++)
                {
                    // One result per source column, in the first row after the range plus offset;
                    // column C of B2:D4 joins C2:C4 into C5.
                    var puCell = new ExcelCell(endRow + offset, i);
                    var rangeAdress = PuRange.GetRangeAddress(i, puRange.StartRow, i, endRow - 1);
                    dicResult[puCell] = FormulaHelper.Instance.TextJoin(FormulaParamStr.Create(Separator.Value), IgnoreEmptyCells, FormulaParamAddress.Create(rangeAdress));
                }
                destinationRangeAddress = PuRange.GetRangeAddress(puRange.StartColumn, endRow + offset, endColumn - 1, endRow + offset);
            }
            else if (TakeCells)
            {
                //Take the content of the cells within the the range
                var puCell = new ExcelCell(puRange.StartRow, endColumn + offset);
                // Joins the whole range into one cell to the right of its top row; for B2:D4 that
                // cell is E2.
                dicResult[puCell] = FormulaHelper.Instance.TextJoin(FormulaParamStr.Create(Separator.Value), IgnoreEmptyCells, FormulaParamAddress.Create(puRange.Address));
                destinationRangeAddress = PuRange.GetRangeAddress(endColumn + offset, puRange.StartRow, endColumn + offset, puRange.StartRow);
            }
            else
            {
                return new Dictionary<PuCell, object>();
            }

            return dicResult;
        }
    }
}
