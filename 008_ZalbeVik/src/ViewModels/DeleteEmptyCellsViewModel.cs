/*
 * Deletes the blank cells of a range the user picks and closes each gap by shifting the
 * neighbouring cells up or to the left. Initialize asks the user for the range and stores it, and
 * UpdateDeleteDirectionCommand stores the chosen direction. OkCommand closes the dialog and runs
 * DeleteEmptyCells as a progress-manager task. Range and the direction are shared state that is
 * only read when the deletion runs, so Range must be set before OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model;
using ZalbeVik.Model.Enums;
using PuCommon.Model;
using PuCommon.Model.Enums;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers._Debug;
using PuCommon.Model.Interfaces;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;

namespace ZalbeVik.ViewModels
{
    class DeleteEmptyCellsViewModel : MainViewModel, IOkCancelCommand
    {
        /// <summary>
        /// Top is the default, so pressing OK without choosing a direction shifts cells up.
        /// </summary>
        private DeleteDirection _direction = DeleteDirection.Top;

        private CustomRelayCommand<DeleteDirection> _updateDeleteDirectionCommand;
        private CustomRelayCommand _okCommand;

        public Range Range { get; set; }

        public bool HasMergedCells { get; set; }
        
        public ICommand UpdateDeleteDirectionCommand
        {
            get
            {
                // The command is created on first access and then reused. It only records the
                // direction; nothing in the sheet changes until OK runs DeleteEmptyCells.
                return _updateDeleteDirectionCommand ?? (_updateDeleteDirectionCommand =
                    new CustomRelayCommand<DeleteDirection>(direction =>
                                                            {
                                                                _direction = direction;
                                                            }));
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand =
                                      new CustomRelayCommand(() =>
                                                             {
                                                                // The dialog is closed first, then the deletion runs
                                                                // as the progress manager's task under the
                                                                // translated title.
                                                                Close?.Invoke();
                                                                 ProgressManager.Start(
                                                                       Translations.DELETE_EMPTY_CELLS_PROPER_CASE,
                                                                       DeleteEmptyCells);
                                                             }));
            }
        }

        internal void Initialize()
        {
            try
            {
                // The user is asked for a column or a range of columns. A null result leaves Range
                // and HasMergedCells unchanged.
                PuRange r = WorksheetManager.Instance.SelectRange(Translations
                                                                               .SELECT_RANGE_TEXT_SELECT_COLUMN_OR_RANGE_OF_COLUMNS_EG_A_COLON_A,
                                                                  Translations
                                                                              .SELECT_RANGE_TITLE_SELECT_COLUMN_OR_RANGE_OF_COLUMNS_EG_A_COLON_A);
                if (r != null)
                {
                    HasMergedCells = r.HasMergedCells();
                    Range = r.Range;
                }
            }
            catch (Exception e)
            {
                // A failure here is only logged as a debug notification, and Range keeps its
                // previous value.
                DebugManager.AddDebugNotification(e.Message);
            }
        }

        private void DeleteEmptyCells()
        {
            try
            {
                switch (_direction)
                {
                    case (DeleteDirection.Top):
                        // SpecialCells narrows the range to the cells Excel counts as blank. Excel
                        // raises an error when there are none, and that error is handled by the
                        // catch below.
                        Range.SpecialCells(XlCellType.xlCellTypeBlanks)
                             .Delete(XlDeleteShiftDirection.xlShiftUp);
                        break;
                    case (DeleteDirection.Left):
                        Range.SpecialCells(XlCellType.xlCellTypeBlanks)
                             .Delete(XlDeleteShiftDirection.xlShiftToLeft);
                        break;
                    default:
                        // Any other direction value is rejected. The catch below turns this
                        // exception into the same notification as a range without blanks.
                        throw new InvalidEnumArgumentException();
                }

                // The usage counter is incremented by one only after a deletion has succeeded.
                FeatureUsageManager.Update("EXCEL.DELETE_EMPTY_CELLS.DELETE", 1);
            }
            catch (Exception)
            {
                // Every failure ends here with the same error notification, including a null Range
                // when no selection was made. The 7 is passed unchanged to Notification.
                NotificationManager.AddNotification(new Notification(Translations
                                                                                .NOTIFICATION_TEXT_THE_SELECTED_RANGE_DOES_NOT_CONTAIN_BLANKS_CELLS_THAT_CAN_BE_SHIFTED_PLEASE_CHECK_YOUR_SELECTION_AND_TRY_AGAINNOTE_COLON_CELLS_CAN_SOMETIMES_APPEAR_BLANK_WITHOUT_BEING_SEEN_BY_EXCEL_AS_ACTUAL_BLANKS,
                                                                     Translations
                                                                                .NOTIFICATION_TITLE_THE_SELECTED_RANGE_DOES_NOT_CONTAIN_BLANKS_CELLS_THAT_CAN_BE_SHIFTED_PLEASE_CHECK_YOUR_SELECTION_AND_TRY_AGAINNOTE_COLON_CELLS_CAN_SOMETIMES_APPEAR_BLANK_WITHOUT_BEING_SEEN_BY_EXCEL_AS_ACTUAL_BLANKS,
                                                                     NotificationType.Error, 7));
            }
        }

        /// <summary>
        /// The value is always true, so OK is never disabled by this view model.
        /// </summary>
        public bool CanExecute { get; } = true;
    }
}
