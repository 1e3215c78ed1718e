/*
 * Backs a dialog that transposes an Excel range. It tracks a source range, a destination derived
 * from the source's shape, and a set of paste options bound to the view. Initialize must run
 * first: it stores the view that the select commands hide and reshow, and it fills the source from
 * the current selection. The OK command runs Transpose, which writes the source into the
 * destination as values, formulas, a static link or a single formula, with screen updating off.
 * Transpose then selects the result, posts a notification and records usage; any exception is
 * logged, and the dialog closes either way.
 */
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Formula;
using ZalbeVik.Views.Move;
using ZalbeVik.Model.Helpers.Extensions;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using PuCommon.Views.Helpers;
using PuCommon.Model.Interfaces;
using PuCommon.Model.Enums;

namespace ZalbeVik.ViewModels.Move
{
    class TransposeViewModel : MainViewModel, IOkCancelCommand
    {
        private TransposeView _transposeView;
        /// <summary>
        /// Values mode is the default. Because Transpose tests the options in order, a true value
        /// here wins over every later option, even if those are also set.
        /// </summary>
        private bool _pasteAsValues = true;
        private bool _keepSourceFormulas = false;
        private bool _linkToSourceRange = false;
        private bool _linkToSourceRangeDynamicArray = false;
        private bool _keepSourceFormatting = false;
        private bool _useDestinationFormat = true;
        /// <summary>
        /// Source range. It stays null until Initialize finds a selection or the user picks one,
        /// and CanExecute stays false while it is null.
        /// </summary>
        private PuRange _puRange = null;

        // Destination range
        private PuRange _puRangeDestination = null;

        public bool PasteAsValues
        {
            get { return _pasteAsValues; }
            set
            {
                SetProperty(() => PasteAsValues, ref _pasteAsValues, value);
                // CanHaveFormatOptions is computed from this flag, so the view is told to read it
                // again whenever the flag changes.
                RaisePropertyChangedMvvmLight(nameof(CanHaveFormatOptions));
            }
        }

        public bool KeepSourceFormulas
        {
            get { return _keepSourceFormulas; }
            set
            {
                SetProperty(() => KeepSourceFormulas, ref _keepSourceFormulas, value);
                RaisePropertyChangedMvvmLight(nameof(CanHaveFormatOptions));
            }
        }

        public bool LinkToSourceRange
        {
            get { return _linkToSourceRange; }
            set
            {
                SetProperty(() => LinkToSourceRange, ref _linkToSourceRange, value);
                RaisePropertyChangedMvvmLight(nameof(CanHaveFormatOptions));
            }
        }

        public bool LinkToSourceRangeDynamicArray
        {
            get { return _linkToSourceRangeDynamicArray; }
            set
            {
                SetProperty(() => LinkToSourceRangeDynamicArray, ref _linkToSourceRangeDynamicArray, value);
                // Choosing the dynamic array link forces the destination format flag back to true,
                // whatever value this flag is given.
                UseDestinationFormat = true;
                RaisePropertyChangedMvvmLight(nameof(CanHaveFormatOptions));
            }
        }

        public bool CanHaveFormatOptions
        {
            // Only the values, formulas and static link modes make this true. The dynamic array
            // mode alone leaves it false, because that mode writes one formula and pastes no
            // formats.
            get { return (PasteAsValues || KeepSourceFormulas) || LinkToSourceRange; }
        }

        public bool UseDestinationFormat
        {
            get { return _useDestinationFormat; }
            set
            {
                SetProperty(() => UseDestinationFormat, ref _useDestinationFormat, value);
            }
        }

        public bool KeepSourceFormatting
        {
            get { return _keepSourceFormatting; }
            set
            {
                SetProperty(() => KeepSourceFormatting, ref _keepSourceFormatting, value);
            }
        }

        public ImageSource RangeImage
        {
            get { return ResourcesManager.GetImageSource("FormatDate.png"); }
        }

        public PuRange PuRange
        {
            get { return _puRange; }
            set
            {
                SetProperty(() => PuRange, ref _puRange, value);
                // Every new source recomputes the destination, replacing any destination picked
                // earlier. The setter needs a non-null range, because UpdateRangeDestination reads
                // its bounds.
                UpdateRangeDestination();
                RaisePropertyChangedMvvmLight(nameof(CanExecute));
            }
        }
        private void UpdateRangeDestination()
        {
            // Builds the transposed shape at the source's top-left cell: the source's row count
            // becomes the width and its column count the height. For a source starting at column
            // 2, row 3 with 4 rows and 2 columns, the far corner is column 5, row 4, which gives a
            // block 4 columns wide and 2 rows tall.
            string rangeAddress = PuRange.GetRangeAddress(PuRange.StartColumn, PuRange.StartRow, PuRange.StartColumn + PuRange.Rows - 1, PuRange.StartRow + PuRange.Columns - 1);
            var puRange = PuRange.Create(rangeAddress);
            // The transposed block and the source's start row and column go to GetEmptyRange, and
            // the address it returns becomes the destination.
            var emptyRange = WorksheetManager.Instance.GetEmptyRange(puRange, (int)PuRange.StartRow, (int)PuRange.StartColumn);
            PuRangeDestination = PuRange.Create(emptyRange);
        }


        public PuRange PuRangeDestination
        {
            get { return _puRangeDestination; }
            set
            {
                SetProperty(() => PuRangeDestination, ref _puRangeDestination, value);
            }
        }

        #region Select range

        private CustomRelayCommand _selectRangeCommand;
        public ICommand SelectRangeCommand
        {
            get
            {
                return _selectRangeCommand ?? (_selectRangeCommand = new CustomRelayCommand(
                    () =>
                    {
                        try
                        {
                            // The modal dialog is hidden so the user can select cells on the
                            // sheet. The finally block reopens it on every path, including
                            // cancellation and errors.
                            _transposeView.Hide();

                            var puRange = WorksheetManager.Instance.SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_RANGE_TO_TRANSPOSE, Translations.SELECT_RANGE_TITLE_SELECT_THE_RANGE_TO_TRANSPOSE);

                            // A null result means no range was chosen. Returning keeps the current
                            // source, and the finally block still shows the dialog again.
                            if (puRange == null)
                            {
                                return;
                            }

                            // Assigning the property also recomputes the destination from the new
                            // source's shape.
                            PuRange = puRange;
                            PuRange.Select();
                        }

                        catch (Exception ex) { LogHelper.Error(ex); }

                        finally
                        {
                            _transposeView.ShowDialog();
                        }
                    }));
            }
        }
        #endregion

        #region Select destination range

        private CustomRelayCommand _selectDestinationRangeCommand;
        public ICommand SelectDestinationRangeCommand
        {
            get
            {
                return _selectDestinationRangeCommand ?? (_selectDestinationRangeCommand = new CustomRelayCommand(
                    () =>
                    {
                        try
                        {
                            _transposeView.Hide();

                            var puRange = WorksheetManager.Instance.SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_DESTINATION_RANGE, Translations.SELECT_RANGE_TITLE_SELECT_THE_DESTINATION_RANGE);

                            if (puRange == null)
                            {
                                return;
                            }

                            // A picked destination is stored as given and not reshaped; the paste
                            // modes only use its top-left cell as the anchor.
                            PuRangeDestination = puRange;
                        }

                        catch (Exception ex) { LogHelper.Error(ex); }

                        finally
                        {
                            _transposeView.ShowDialog();
                        }
                    }));
            }
        }
        #endregion

        #region Ok Command

        private CustomRelayCommand _okCommand;
        public ICommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new CustomRelayCommand(
                    () =>
                    {
                        try
                        {
                            // The current source is passed in. Exceptions from Transpose are
                            // logged here, and Close runs in the finally block whether or not the
                            // transpose succeeded.
                            Transpose(PuRange);
                        }
                        catch (Exception ex) { LogHelper.Error(ex); }
                        finally
                        {
                            Close?.Invoke();
                        }
                    }));
            }
        }

        #endregion

        /// <summary>
        /// Both ranges must be set before OK can run, since Transpose reads each of them.
        /// </summary>
        public bool CanExecute { get { return PuRange != null && PuRangeDestination != null; } }


        public void Initialize(TransposeView transposeView)
        {
            _transposeView = transposeView;

            // Fills the source from the current selection so the dialog opens with it. With no
            // selection, both ranges stay null until the user picks them.
            var selectedRange = WorksheetManager.Instance.GetSelectedRange();
            if (selectedRange != null)
            {
                PuRange = selectedRange;
            }
        }

        void Transpose(PuRange puRange)
        {
            try
            {
                // Screen updating is switched off for the whole operation and restored in the
                // outer finally, even if a paste throws.
                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                var worksheet = PuRangeDestination.Worksheet;


                // Paste as value ------------------------------------- //
                if(this.PasteAsValues)
                {
                    // The options are tested in the order values, formulas, static link, dynamic
                    // array, and only the first that is true runs. The copy puts the source on the
                    // clipboard for the PasteSpecial calls below.
                    puRange.Range.Copy();

                    // The paste target is only the destination's top-left cell. Excel sizes the
                    // pasted block from the clipboard, and the last argument, Transpose, swaps
                    // rows and columns.
                    string destinationRangeAddress = PuRange.GetRangeAddress(PuRangeDestination.StartColumn, PuRangeDestination.StartRow, PuRangeDestination.StartColumn, PuRangeDestination.StartRow);
                    worksheet.Range[destinationRangeAddress].Select();
                    worksheet.Range[destinationRangeAddress].PasteSpecial(XlPasteType.xlPasteValuesAndNumberFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, null, true);

                    if (this.KeepSourceFormatting)
                    {
                        // The clipboard still holds the source, so a second transposed paste of
                        // formats alone lays the source formatting over the pasted values.
                        worksheet.Range[destinationRangeAddress].PasteSpecial(XlPasteType.xlPasteFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, null, true);
                    }
                }
                // Paste as formulas ---------------------------------- //
                else if (this.KeepSourceFormulas)
                {
                    puRange.Range.Copy();

                    string destinationRangeAddress = PuRange.GetRangeAddress(PuRangeDestination.StartColumn, PuRangeDestination.StartRow, PuRangeDestination.StartColumn, PuRangeDestination.StartRow);
                    worksheet.Range[destinationRangeAddress].Select();
                    // Same flow as the values mode, but formulas are pasted. Excel shifts their
                    // relative references to match the new cell positions.
                    worksheet.Range[destinationRangeAddress].PasteSpecial(XlPasteType.xlPasteFormulasAndNumberFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, null, true);

                    if (this.KeepSourceFormatting)
                    {
                        worksheet.Range[destinationRangeAddress].PasteSpecial(XlPasteType.xlPasteFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, null, true);
                    }
                }

                // Paste as linked range ------------------------------ //
                else if (this.LinkToSourceRange)
                {
                    try
                    {
                        ConstantsExcel.Instance.Application.ScreenUpdating = false;
                        // Get the transposed destination range address
                        int destinationRangeStartRow = 1;
                        // These fixed coordinates are passed to GetEmptyRange to place a staging
                        // block for the copied source; the numbers are used as given.
                        int destinationRangeStartColumn = 11229;

                        string destinationRangeAddress = WorksheetManager.Instance.GetEmptyRange(PuRange, destinationRangeStartRow, destinationRangeStartColumn);

                        // Copy the selected range
                        WorksheetManager.Instance.CopyRange(puRange.Range, worksheet.Range[destinationRangeAddress]);

                        // loop through the copied data and switch the values
                        for (int i = 1, icb = 1; i < puRange.Rows + 1; i++, icb++)
                        {
                            for (int j = 1, jcb = 1; j < puRange.Columns + 1; j++, jcb++)
                            {
                                // Each staging cell at row i, column j is paired with the
                                // destination cell at row j, column i, so source cell (2, 3) ends
                                // up at destination (3, 2). The counters icb and jcb always equal
                                // i and j.
                                WorksheetManager.Instance.DoSwapRanges(worksheet.Range[destinationRangeAddress][icb, jcb], PuRangeDestination.Range[j, i]);
                            }
                        }

                        // Paste formats if checked
                        if (this.KeepSourceFormatting)
                        {
                            puRange.Range.Copy();

                            // Like the other modes, formats are pasted transposed from the
                            // top-left destination cell, using the clipboard copy made just above.
                            string destinationRangeAddressFormat = PuRange.GetRangeAddress(PuRangeDestination.StartColumn, PuRangeDestination.StartRow, PuRangeDestination.StartColumn, PuRangeDestination.StartRow);
                            worksheet.Range[destinationRangeAddressFormat].Select();
                            worksheet.Range[destinationRangeAddressFormat].PasteSpecial(XlPasteType.xlPasteFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, null, true);
                        }
                    }
                    finally
                    {
                        // This inner finally turns screen updating back on before the selection
                        // and notification steps run; the outer finally sets it again.
                        ConstantsExcel.Instance.Application.ScreenUpdating = true;
                    }
                }

                // Link as dynamic range --------------- //
                else if (this.LinkToSourceRangeDynamicArray)
                {
                    string destinationRangeAddress = PuRange.GetRangeAddress(PuRangeDestination.StartColumn, PuRangeDestination.StartRow, PuRangeDestination.StartColumn, PuRangeDestination.StartRow);
                    // Writes one formula into the destination's top-left cell.
                    // FormulaHelper.Transpose builds it from the source address, so the cell
                    // refers to the source instead of holding copied values.
                    worksheet.Range[destinationRangeAddress].SetFormula(FormulaHelper.Instance.Transpose(FormulaParamAddress.Create(puRange.Address)));
                }

                // The full destination address is selected so the user sees the result, although
                // the size of the pasted block comes from the source.
                worksheet.Range[PuRangeDestination.FullAddress].Select();

                // The notification is posted only when no step above threw. An exception skips it
                // and goes to the OK command's handler.
                NotificationManager.AddNotification(
                        new PuCommon.Model.Notifications.Notification(
                            Translations.NOTIFICATION_TEXT_RANGE_SUCCESSFULLY_TRANSPOSED,
                            Translations.NOTIFICATION_TITLE_RANGE_SUCCESSFULLY_TRANSPOSED,
                            NotificationType.Success, 7));

                //Usage tracking
                FeatureUsageManager.Update("EXCEL.TRANSPOSE_RANGE.TRANSPOSE", 1);
            }
            finally
            {
                // Runs on success and on failure, so Excel never stays with screen updating off
                // after this method.
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }
    }
}
