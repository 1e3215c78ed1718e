/*
 * Removes unwanted characters from the text cells of a chosen worksheet range, driven by the
 * options bound from a dialog. Initialize stores the dialog and pre-fills the range from the
 * current selection, and SelectRangeCommand hides the dialog while the user picks another range.
 * CanExecute combines the range with the three options, and every setter that affects it re-raises
 * its change. OkCommand visits each cell and applies, in order, space collapsing, a CLEAN pass
 * through a scratch cell and custom-text removal. Each step works on the previous step's output.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model;
using ZalbeVik.Model.Formula;
using ZalbeVik.Model.Helpers.Extensions;
using ZalbeVik.Views.Text;
using PuCommon.Model;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using PuCommon.Model.Interfaces;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;

namespace ZalbeVik.ViewModels.Text
{
    internal class CharacterRemoveViewModel : MainViewModel, IOkCancelCommand
    {
        /// <summary>
        /// Column index of the scratch cells that hold the temporary CLEAN formulas during the
        /// non-printing-character pass.
        /// </summary>
        private const int CleanHelperColumn = 11229;

        private bool _isExtraSpaces;
        private bool _isLineBreaksAndNonPrintingCharacters;
        private bool _isCustomCharacters;
        private string _customCharacters;
        private bool _isCaseSensitive;

        public bool IsExtraSpaces
        {
            get => _isExtraSpaces;
            set
            {
                SetProperty(() => IsExtraSpaces, ref _isExtraSpaces, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        public bool IsLineBreaksAndNonPrintingCharacters
        {
            get => _isLineBreaksAndNonPrintingCharacters;
            set
            {
                SetProperty(() => IsLineBreaksAndNonPrintingCharacters, ref _isLineBreaksAndNonPrintingCharacters, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        public bool IsCustomCharacters
        {
            get => _isCustomCharacters;
            set
            {
                SetProperty(() => IsCustomCharacters, ref _isCustomCharacters, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        public string CustomCharacters
        {
            get => _customCharacters;
            set
            {
                SetProperty(() => CustomCharacters, ref _customCharacters, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        /// <summary>
        /// Only changes how custom text is matched, so unlike the other option setters it does not
        /// re-raise CanExecute.
        /// </summary>
        public bool IsCaseSensitive
        {
            get => _isCaseSensitive;
            set
            {
                SetProperty(() => IsCaseSensitive, ref _isCaseSensitive, value);
            }
        }

        public ImageSource RangeImage => ResourcesManager.GetImageSource("FormatDate.png");

        private CharacterRemoveView _characterRemoveView = null;
        private PuRange _puRange = null;
        public PuRange PuRange
        {
            get => _puRange;
            set
            {
                SetProperty(() => PuRange, ref _puRange, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        private CustomRelayCommand _selectRangeCommand;
        public ICommand SelectRangeCommand
        {
            get
            {
                // The command is created lazily and then reused.
                return _selectRangeCommand ?? (_selectRangeCommand = new CustomRelayCommand(() =>
                {
                    try
                    {
                        // The dialog is hidden so the user can select cells in the workbook. The
                        // finally block reopens it after a pick, a cancel or an error.
                        _characterRemoveView.Hide();
                        var puRange = WorksheetManager.Instance.SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_RANGE_TO_WHICH_YOU_WANT_TO_REMOVE_CHARACTERS,
                            Translations.SELECT_RANGE_TITLE_SELECT_THE_RANGE_TO_WHICH_YOU_WANT_TO_REMOVE_CHARACTERS);
                        // A null result means no range was picked, so the previous range is kept;
                        // the finally block still reopens the dialog.
                        if (puRange == null) return;

                        PuRange = puRange;
                        PuRange.Select();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                    }
                    finally
                    {
                        _characterRemoveView.ShowDialog();
                    }
                }));
            }
        }

        private CustomRelayCommand _okCommand;
        public ICommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new CustomRelayCommand(() =>
                {
                    WorksheetManager.Instance.ManipulateSheetContent(() =>
                    {
                        try
                        {
                            // Walks the range column by column, then row by row within each
                            // column, using absolute sheet indexes.
                            for (int i = PuRange.StartColumn; i < PuRange.StartColumn + PuRange.Columns; i++)
                            {
                                for (int j = PuRange.StartRow; j < PuRange.StartRow + PuRange.Rows; j++)
                                {
                                    // The `as string` cast yields null for numbers, dates and
                                    // empty cells, so only text values are processed.
                                    string value = (object)PuRange.Worksheet.Cells[j, i].Value2 as string;
                                    if (string.IsNullOrEmpty(value)) continue;
                                    // Cells whose formula text starts with "=" are skipped, so
                                    // their formulas are not overwritten with plain values.
                                    if (!string.IsNullOrEmpty(PuRange.Worksheet.Cells[j, i].Formula.ToString()) && PuRange.Worksheet.Cells[j, i].Formula.ToString().StartsWith("=")) continue;

                                    string newValue;
                                    if (IsExtraSpaces)
                                    {
                                        newValue = value.Trim();
                                        int nrOfDoubleBlanks = Helper.GetDoubleBlanksCount(newValue);
                                        // Runs from the last counted run back to the first. Each
                                        // pass matches again against the trimmed original,
                                        // advances to the nth match and replaces every occurrence
                                        // of that run's text in newValue with one space.
                                        for (int n = nrOfDoubleBlanks - 1; n >= 0; n--)
                                        {
                                            // The class excludes non-whitespace, \r, \v, \n and
                                            // the parentheses, so it matches two or more spaces or
                                            // tabs while line breaks stay intact.
                                            var match = Regex.Match(value.Trim(), @"[^(\S\r\v\n)]{2,}");
                                            for (int ct = 0; ct < n; ct++)
                                            {
                                                match = match.NextMatch();
                                            }
                                            newValue = newValue.Replace(match.Value, " ");
                                        }

                                        PuRange.Worksheet.Cells[j, i].Value2 = newValue;
                                        // The next steps must see the collapsed text, not the
                                        // original.
                                        value = newValue;
                                    }

                                    if (IsLineBreaksAndNonPrintingCharacters)
                                    {
                                        var address = PuRange.GetRangeAddress(i, j);
                                        var f1 = FormulaParamAddress.Create(address);
                                        var rowCounter = 1;
                                        // Looks up a row in the scratch column starting from row
                                        // 1, and rowCounter receives the row to use.
                                        WorksheetManager.Instance.GetEmptyCell(rowCounter, CleanHelperColumn, ref rowCounter);
                                        ((Range)PuRange.Worksheet.Cells[rowCounter, CleanHelperColumn]).SetFormula(FormulaHelper.Instance.Clean(f1));
                                        // Copies the computed CLEAN result back over the source
                                        // cell, then clears the scratch cell so no helper content
                                        // is left on the sheet.
                                        PuRange.Worksheet.Cells[j, i].Value2 = PuRange.Worksheet.Cells[rowCounter, CleanHelperColumn].Value2;
                                        (PuRange.Worksheet.Cells[rowCounter, CleanHelperColumn] as Range)?.Clear();
                                        // The value is read back from the cell so the custom-text
                                        // step sees the cleaned text.
                                        value = Convert.ToString((object)PuRange.Worksheet.Cells[j, i].Value2);
                                    }

                                    if (IsCustomCharacters && !string.IsNullOrEmpty(CustomCharacters))
                                    {
                                        // The whole CustomCharacters string is removed as one
                                        // substring, not character by character. For example, "ab"
                                        // turns "aXab" into "aX".
                                        if (IsCaseSensitive)
                                        {
                                            newValue = value.Replace(CustomCharacters, string.Empty);
                                        }
                                        else
                                        {
                                            // Regex.Escape makes regex metacharacters in the
                                            // user's text match literally. With IgnoreCase, "AB"
                                            // turns "xaby" into "xy".
                                            newValue = Regex.Replace(value, Regex.Escape(CustomCharacters), string.Empty, RegexOptions.IgnoreCase);
                                        }
                                        
                                        PuRange.Worksheet.Cells[j, i].Value2 = newValue;
                                    }
                                }
                            }
                            // Usage is recorded only when the loop finishes without an exception.
                            FeatureUsageManager.Update("EXCEL.CHARACTERS.REMOVE");
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                        finally
                        {
                            // The dialog closes whether or not the processing failed.
                            Close?.Invoke();
                        }
                    });
                }));
            }
        }

        /// <summary>
        /// Custom-character removal only counts as a chosen option when some text has been entered.
        /// </summary>
        public bool CanExecute => PuRange != null && (IsExtraSpaces || IsLineBreaksAndNonPrintingCharacters || (IsCustomCharacters && !string.IsNullOrEmpty(CustomCharacters)));

        /// <summary>
        /// This must run before SelectRangeCommand is used, because that command hides and reopens
        /// the stored dialog.
        /// </summary>
        public void Initialize(CharacterRemoveView characterRemoveView)
        {
            _characterRemoveView = characterRemoveView;
            var selectedRange = WorksheetManager.Instance.GetSelectedRange();
            // A null selection leaves PuRange unset, so OK stays disabled until a range is picked.
            if (selectedRange != null) PuRange = selectedRange;
        }
    }
}
