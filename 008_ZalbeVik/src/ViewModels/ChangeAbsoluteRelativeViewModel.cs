/*
 * Lets the user pick how cell references in the selected formulas should be anchored, then
 * rewrites those formulas through Excel's own converter. UpdateAbsoluteTypeCommand stores the
 * chosen type in a field, and OkCommand later reads that field to run the conversion over the
 * current selection. Errors during the run become debug notifications, and the view is closed
 * either way. Each run reports how many cells actually changed to the feature usage counter.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Enums;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Helpers.Extensions;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers._Debug;
using PuCommon.Model.Interfaces;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace ZalbeVik.ViewModels
{
    internal class ChangeAbsoluteRelativeViewModel : MainViewModel, IOkCancelCommand
    {
        /// <summary>
        /// Used by OkCommand if the user never picks a type.
        /// </summary>
        private AbsoluteRelativeType _absoluteRelativeType = AbsoluteRelativeType.Absolute;

        public bool CanExecute { get; } = true;

        private CustomRelayCommand<AbsoluteRelativeType> _updateAbsoluteTypeCommand;

        public ICommand UpdateAbsoluteTypeCommand
        {
            get
            {
                // Created once on first access. Its parameter only overwrites the field, so
                // nothing changes in the workbook until OkCommand runs.
                return _updateAbsoluteTypeCommand ?? (_updateAbsoluteTypeCommand =
                new CustomRelayCommand<AbsoluteRelativeType>(absoluteRelativeType => { _absoluteRelativeType = absoluteRelativeType; })
                );
            }
        }

        private CustomRelayCommand _okCommand;

        public ICommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand =
                    new CustomRelayCommand(() =>
                        {
                            // Any failure, including the unknown-enum exception from
                            // GetXlReferenceType, is reported rather than thrown. The finally
                            // block still closes the view.
                            try
                            {
                                ChangeAbsoluteRelative(_absoluteRelativeType);
                            }
                            catch (Exception exception)
                            {
                                DebugManager.AddDebugNotification(exception.Message);
                            }
                            finally
                            {
                                Close?.Invoke();
                            }
                        }
                    )
                );
            }
        }

        private static void ChangeAbsoluteRelative(AbsoluteRelativeType absoluteRelativeType)
        {
            var xlReferenceType = GetXlReferenceType(absoluteRelativeType);

            // The cast gives null when the selection is not a cell range, which leads to the error
            // notification below.
            var selectedRange = ConstantsExcel.Instance.Application.Selection as Range;
            Range selectedRanges = null;

            // A single cell is used as it is. A larger selection is narrowed to the cells that
            // contain formulas.
            if (selectedRange != null)
                selectedRanges = selectedRange.Cells.Count == 1 ? selectedRange : selectedRange.SpecialCells(XlCellType.xlCellTypeFormulas);

            if (selectedRanges == null)
            {
                NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE,
                    Translations.NOTIFICATION_TITLE_THE_SELECTION_NEEDS_TO_BE_A_RANGE_FOR_THIS_FEATURE, PuCommon.Model.Enums.NotificationType.Error, 7));
                return;
            }

            var appliedCount = 0;
            foreach (Range cell in selectedRanges)
            {
                // Array formulas must be read and written through FormulaArray. Other cells go
                // through the SetFormula extension.
                if (cell.HasArray)
                {
                    // Only formulas shorter than 255 characters are converted. Longer ones are
                    // skipped and not counted.
                    if (((string)cell.FormulaArray).Length < 255)
                    {
                        string convertedFormula = ConvertFormula(cell.FormulaArray, xlReferenceType);
                        // Only real changes are written and counted. For example, with Absolute,
                        // =A1 becomes =$A$1 and counts 1, while =$A$1 is left alone and counts 0.
                        if (convertedFormula != cell.FormulaArray)
                        {
                            cell.FormulaArray = convertedFormula;
                            appliedCount++;
                        }
                    }
                }
                else
                {
                    if (((string)cell.Formula).Length < 255)
                    {
                        string convertedFormula = ConvertFormula(cell.Formula, xlReferenceType);
                        if (convertedFormula != cell.Formula)
                        {
                            cell.SetFormula(convertedFormula);
                            appliedCount++;
                        }
                    }
                }
            }

            // The count covers only the cells whose formula text changed.
            FeatureUsageManager.Update("EXCEL.CHANGE_ABSOLUTE_RELATIVE.CHANGE", appliedCount);
        }

        private static XlReferenceType GetXlReferenceType(AbsoluteRelativeType absoluteRelativeType)
        {
            XlReferenceType xlReferenceType;

            switch (absoluteRelativeType)
            {
                case AbsoluteRelativeType.Absolute:
                    xlReferenceType = XlReferenceType.xlAbsolute;
                    break;
                case AbsoluteRelativeType.Relative:
                    xlReferenceType = XlReferenceType.xlRelative;
                    break;
                case AbsoluteRelativeType.RelativeRowAbsoluteColumn:
                    xlReferenceType = XlReferenceType.xlRelRowAbsColumn;
                    break;
                // Note the reversed naming. RelativeColumnAbsoluteRow maps to xlAbsRowRelColumn,
                // so A1 becomes A$1.
                case AbsoluteRelativeType.RelativeColumnAbsoluteRow:
                    xlReferenceType = XlReferenceType.xlAbsRowRelColumn;
                    break;
                default:
                    // Thrown for any value outside the four handled cases. OkCommand's catch turns
                    // it into a debug notification.
                    throw new InvalidEnumArgumentException();
            }

            return xlReferenceType;
        }

        private static string ConvertFormula(string cellFormula, XlReferenceType xlReferenceType)
        {
            // The source and target styles are both the application's current ReferenceStyle, so
            // A1 formulas stay A1 and R1C1 formulas stay R1C1. Only the anchoring of references
            // changes.
            string resultFormula = ConstantsExcel.Instance.Application.ConvertFormula(cellFormula, ConstantsExcel.Instance.Application.ReferenceStyle, ConstantsExcel.Instance.Application.ReferenceStyle, xlReferenceType);
            return resultFormula;
        }
    }
}
