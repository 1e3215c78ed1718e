/*
 * Drives a dialog that adds characters to the text of each cell in a chosen sheet range. The
 * characters go after or before one of four positions: N words in, N characters in, the first
 * occurrence of a text, or every occurrence of it. The characters come either from typed text or
 * from a range. That range is one cell used for all targets, or a range shaped like the source
 * that is read cell by cell. The selection commands hide the dialog, let the user pick a range on
 * the sheet, and then show it again as a modal dialog. Setting the source range recomputes the
 * destination, and CanExecute validates the inputs. OkCommand hands AddCharacters to the worksheet
 * manager, which writes one formula per destination cell and, in values mode, replaces each
 * formula with its result.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Microsoft.CSharp.RuntimeBinder;
using ZalbeVik.Model;
using ZalbeVik.Model.Formula;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Helpers.Extensions;
using ZalbeVik.Views.Text;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using PuCommon.Model.Interfaces;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace ZalbeVik.ViewModels.Text {
    /// <summary>
    /// Initialize must run before any selection command, because those commands hide and reshow the
    /// view stored there.
    /// </summary>
    class CharacterAddViewModel : MainViewModel, IOkCancelCommand {
        #region Private fields

        /// <summary>
        /// Stays null until Initialize, and every selection command dereferences it both before and
        /// after picking a range.
        /// </summary>
        private CharacterAddView       _characterAddView = null;
        /// <summary>
        /// The after and before flags act as a pair, and so do the values and formulas flags.
        /// AddCharacters tests IsAddAfter first and IsAddBefore only when it is false, so if both
        /// are false no cell is written.
        /// </summary>
        private bool                   _isAddAfter                       = true;
        private bool                   _isAddBefore;
        /// <summary>
        /// Position modes start on N words. AddCharacters tests them in the order N words, N
        /// characters, first occurrence, every occurrence, and acts only on the first one that is
        /// set.
        /// </summary>
        private bool                   _isNWords                        = true;
        private int                    _nWordsCustomCharacters;
        private bool                   _isNCharacters;
        private int                    _nCharactersCustomCharacters;
        private bool                   _isFirstOccurrenceOf;
        private string                 _firstOccurrenceCustomCharacters;
        private bool                   _isEveryOccurrenceOf;
        private string                 _everyOccurrenceCustomCharacters;
        /// <summary>
        /// In values mode each written formula is replaced by its computed value; in formulas mode
        /// the formula stays in the cell.
        /// </summary>
        private bool                   _isInsertAsValues                 = true;
        private bool                   _isInsertAsFormulas;
        /// <summary>
        /// Set only from CanExecute as a side effect of validation, and read back to colour the
        /// characters field.
        /// </summary>
        private bool                   _incoherentRangeCharactersSelection;
        private PuRange                _puRange;
        /// <summary>
        /// Only one of these two character sources is in use at a time. Each setter clears the
        /// other, as shown in the PuRangeCharactersToAdd and CharactersToAdd setters.
        /// </summary>
        private PuRange                _puRangeCharactersToAdd;
        private string                 _charactersToAdd;
        private PuRange                _puRangeDestination;

        /// <summary>
        /// Commands are created lazily on first get and then cached, so the view always binds to
        /// the same instance.
        /// </summary>
        private CustomRelayCommand _selectRangeCommand;
        private CustomRelayCommand _selectRangeCharactersCommand;
        private CustomRelayCommand _selectDestinationRangeCommand;
        private CustomRelayCommand _okCommand;

        #endregion

        #region Public properties

        public bool IsAddAfter {
            get => _isAddAfter;
            set => SetProperty(() => IsAddAfter, ref _isAddAfter, value);
        }

        public bool IsAddBefore {
            get => _isAddBefore;
            set => SetProperty(() => IsAddBefore, ref _isAddBefore, value);
        }

        public bool IsNWords {
            get => _isNWords;
            set => SetProperty(() => IsNWords, ref _isNWords, value);
        }

        /// <summary>
        /// Raising "CanExecute" after the change makes bindings re-read the validation. A value
        /// below 1 blocks OK while IsNWords is set.
        /// </summary>
        public int NWordsCustomCharacters {
            get => _nWordsCustomCharacters;
            set {
                SetProperty(() => NWordsCustomCharacters, ref _nWordsCustomCharacters, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        public bool IsNCharacters {
            get => _isNCharacters;
            set => SetProperty(() => IsNCharacters, ref _isNCharacters, value);
        }

        /// <summary>
        /// Like NWordsCustomCharacters, a value below 1 blocks OK, but only while IsNCharacters is
        /// set.
        /// </summary>
        public int NCharactersCustomCharacters {
            get => _nCharactersCustomCharacters;
            set {
                SetProperty(() => NCharactersCustomCharacters, ref _nCharactersCustomCharacters, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        public bool IsFirstOccurrenceOf {
            get => _isFirstOccurrenceOf;
            set => SetProperty(() => IsFirstOccurrenceOf, ref _isFirstOccurrenceOf, value);
        }

        /// <summary>
        /// An empty or null search text blocks OK only while IsFirstOccurrenceOf is set.
        /// </summary>
        public string FirstOccurrenceCustomCharacters {
            get => _firstOccurrenceCustomCharacters;
            set {
                SetProperty(() => FirstOccurrenceCustomCharacters, ref _firstOccurrenceCustomCharacters, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        public bool IsEveryOccurrenceOf {
            get => _isEveryOccurrenceOf;
            set => SetProperty(() => IsEveryOccurrenceOf, ref _isEveryOccurrenceOf, value);
        }

        /// <summary>
        /// An empty or null search text blocks OK only while IsEveryOccurrenceOf is set.
        /// </summary>
        public string EveryOccurrenceCustomCharacters {
            get => _everyOccurrenceCustomCharacters;
            set {
                SetProperty(() => EveryOccurrenceCustomCharacters, ref _everyOccurrenceCustomCharacters, value);
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        public bool IsInsertAsValues {
            get => _isInsertAsValues;
            set => SetProperty(() => IsInsertAsValues, ref _isInsertAsValues, value);
        }

        public bool IsInsertAsFormulas {
            get => _isInsertAsFormulas;
            set => SetProperty(() => IsInsertAsFormulas, ref _isInsertAsFormulas, value);
        }

        /// <summary>
        /// Also raises ForegroundCharactersToAdd, so the field colour updates whenever CanExecute
        /// changes this flag.
        /// </summary>
        public bool IncoherentRangeCharactersSelection {
            get => _incoherentRangeCharactersSelection;
            set {
                SetProperty(() => IncoherentRangeCharactersSelection, ref _incoherentRangeCharactersSelection, value);
                RaisePropertyChangedMvvmLight("ForegroundCharactersToAdd");
            }
        }

        /// <summary>
        /// Red when the characters range has a shape CanExecute rejects, black otherwise. Both are
        /// hex colour strings for the view to convert.
        /// </summary>
        public string ForegroundCharactersToAdd => IncoherentRangeCharactersSelection ? "#FF0000" : "#000000";

        public ImageSource RangeImage => ResourcesManager.GetImageSource("FormatDate.png");

        /// <summary>
        /// The setter recomputes PuRangeDestination before raising CanExecute, so validation sees a
        /// destination that matches the new source. It expects a non-null value because
        /// UpdateRangeDestination reads the range's members, and both Initialize and
        /// SelectRangeCommand assign only non-null ranges.
        /// </summary>
        public PuRange PuRange {
            get => _puRange;
            set {
                SetProperty(() => PuRange, ref _puRange, value);
                UpdateRangeDestination();
                RaisePropertyChangedMvvmLight("CanExecute");
            }
        }

        /// <summary>
        /// Picking a range empties the typed text. Assigning null clears nothing and does not raise
        /// CanExecute. Clearing the text does not loop back here, because the CharactersToAdd
        /// setter acts only on non-empty text.
        /// </summary>
        public PuRange PuRangeCharactersToAdd {
            get => _puRangeCharactersToAdd;
            set {
                SetProperty(() => PuRangeCharactersToAdd, ref _puRangeCharactersToAdd, value);
                if (value != null) {
                    CharactersToAdd = string.Empty;
                    RaisePropertyChangedMvvmLight("CanExecute");
                }
            }
        }

        /// <summary>
        /// Non-empty text drops the characters range. Empty text leaves the range untouched, which
        /// keeps the two setters from undoing each other.
        /// </summary>
        public string CharactersToAdd {
            get => _charactersToAdd;
            set {
                SetProperty(() => CharactersToAdd, ref _charactersToAdd, value);
                if (!string.IsNullOrEmpty(value)) {
                    PuRangeCharactersToAdd = null;
                    RaisePropertyChangedMvvmLight("CanExecute");
                }
            }
        }

        /// <summary>
        /// Rebuilds the source's own address from its start and size, then asks the worksheet
        /// manager for a range based on it and on the start row and column. For example, start
        /// column 2, row 3, with 4 columns and 5 rows gives an address spanning columns 2 to 5 and
        /// rows 3 to 7.
        /// </summary>
        private void UpdateRangeDestination() {
            string rangeAddressSelected = PuRange.GetRangeAddress(PuRange.StartColumn, PuRange.StartRow, PuRange.StartColumn + PuRange.Columns - 1, PuRange.StartRow + PuRange.Rows - 1);
            PuRange puRangeSelected = PuRange.Create(rangeAddressSelected);
            string rangeAddress = WorksheetManager.Instance.GetEmptyRange(puRangeSelected, PuRange.StartRow, PuRange.StartColumn);
            PuRangeDestination = PuRange.Create(rangeAddress);
        }

        /// <summary>
        /// Can be set from the recomputation above or overridden by the user. A later change of
        /// PuRange recomputes it and discards the override.
        /// </summary>
        public PuRange PuRangeDestination {
            get => _puRangeDestination;
            set => SetProperty(() => PuRangeDestination, ref _puRangeDestination, value);
        }

        /// <summary>
        /// The dialog is hidden so the sheet can be used for picking. Cancelling returns null and
        /// exits early, but the finally block still shows the dialog again. Exceptions are only
        /// logged.
        /// </summary>
        public ICommand SelectRangeCommand {
            get {
                return _selectRangeCommand ?? (_selectRangeCommand = new CustomRelayCommand(
                    () => {
                        try {
                            _characterAddView.Hide();
                            PuRange puRange = WorksheetManager.Instance.SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_RANGE_TO_WHICH_YOU_WANT_TO_ADD_CHARACTERS, Translations.SELECT_RANGE_TITLE_SELECT_THE_RANGE_TO_WHICH_YOU_WANT_TO_ADD_CHARACTERS);
                            if (puRange == null) {
                                return;
                            }
                            // Assigning the property, not the field, also recomputes the
                            // destination and refreshes validation. The new range is then selected
                            // on the sheet.
                            PuRange = puRange;
                            PuRange.Select();
                        } catch (Exception e) {
                            LogHelper.Error(e);
                        } finally {
                            _characterAddView.ShowDialog();
                        }
                    }));
            }
        }

        public ICommand SelectRangeCharactersCommand {
            get {
                return _selectRangeCharactersCommand ?? (_selectRangeCharactersCommand = new CustomRelayCommand(
                    () => {
                        try {
                            _characterAddView.Hide();
                            PuRange puRange = WorksheetManager.Instance.SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_RANGE_CONTAINING_THE_CHARACTERS_TO_ADD, Translations.SELECT_RANGE_TITLE_SELECT_THE_RANGE_CONTAINING_THE_CHARACTERS_TO_ADD);
                            if (puRange == null) {
                                return;
                            }
                            // The setter clears any typed characters, so the range becomes the
                            // only character source.
                            PuRangeCharactersToAdd = puRange;
                            PuRangeCharactersToAdd.Select();
                        } catch (Exception e) {
                            LogHelper.Error(e);
                        } finally {
                            _characterAddView.ShowDialog();
                        }
                    }));
            }
        }

        public ICommand SelectDestinationRangeCommand {
            get {
                return _selectDestinationRangeCommand ?? (_selectDestinationRangeCommand = new CustomRelayCommand(
                    () => {
                        try {
                            _characterAddView.Hide();
                            PuRange puRange = WorksheetManager.Instance.SelectRange(Translations.SELECT_RANGE_TEXT_SELECT_THE_DESTINATION_RANGE, Translations.SELECT_RANGE_TITLE_SELECT_THE_DESTINATION_RANGE);
                            if (puRange == null) {
                                return;
                            }
                            // Overrides the computed destination. The sheet selection is left as
                            // it is here.
                            PuRangeDestination = puRange;
                        } catch (Exception e) {
                            LogHelper.Error(e);
                        } finally {
                            _characterAddView.ShowDialog();
                        }
                    }));
            }
        }

        /// <summary>
        /// AddCharacters is passed as a callback, so the worksheet manager decides how the sheet
        /// edit is wrapped.
        /// </summary>
        public ICommand OkCommand {
            get {
                return _okCommand ?? (_okCommand = new CustomRelayCommand(
                    () => {
                        WorksheetManager.Instance.ManipulateSheetContent(AddCharacters);
                    }));
            }
        }

        /// <summary>
        /// Needs a source, a character source and a destination. A characters range must either
        /// match the source's size or be a single cell. For a 3×2 source, a 3×2 or 1×1 range
        /// passes, while a 3×1 range marks the selection incoherent and fails.
        /// </summary>
        public bool CanExecute {
            get {
                // An early false here leaves IncoherentRangeCharactersSelection at its previous
                // value.
                if (PuRange == null || (PuRangeCharactersToAdd == null && string.IsNullOrEmpty(CharactersToAdd)) || PuRangeDestination == null) {
                    return false;
                }

                if (PuRangeCharactersToAdd != null) {
                    if (PuRange.Rows != PuRangeCharactersToAdd.Rows || PuRange.Columns != PuRangeCharactersToAdd.Columns) {
                        if (PuRangeCharactersToAdd.Rows != 1 || PuRangeCharactersToAdd.Columns != 1) {
                            IncoherentRangeCharactersSelection = true;
                            return false;
                        }
                    }
                }
                // Reached when shapes match, the characters range is a single cell, or typed text
                // is used, so the red highlight is cleared.
                IncoherentRangeCharactersSelection = false;

                // Only the active position mode's own input is checked; inputs for other modes can
                // hold any value.
                if (IsNWords && NWordsCustomCharacters < 1) {
                    return false;
                }

                if (IsNCharacters && NCharactersCustomCharacters < 1) {
                    return false;
                }

                if (IsFirstOccurrenceOf && string.IsNullOrEmpty(FirstOccurrenceCustomCharacters)) {
                    return false;
                }

                if (IsEveryOccurrenceOf && string.IsNullOrEmpty(EveryOccurrenceCustomCharacters)) {
                    return false;
                }

                return true;
            }
        }

        #endregion

        /// <summary>
        /// Stores the view for the selection commands. If the sheet has a current selection, it
        /// becomes the source, which also fills in the destination.
        /// </summary>
        public void Initialize(CharacterAddView characterAddView) {
            _characterAddView = characterAddView;
            PuRange puRangeSelected = WorksheetManager.Instance.GetSelectedRange();
            if (puRangeSelected != null) {
                PuRange = puRangeSelected;
            }
        }

        #region Private methods

        /// <summary>
        /// Walks the destination's columns and rows. Source and character-range coordinates move in
        /// step from their own starts, so the destination size sets the number of cells processed.
        /// For example, destination start C5 with source start A1 maps destination row 5, column 3
        /// to source row 1, column 1.
        /// </summary>
        private void AddCharacters() {   //Ok processing       
            try {
                // With typed text these counters start at 0 and are advanced but never used for
                // addressing.
                int currentCustomCharacterColumn = PuRangeCharactersToAdd?.StartColumn ?? 0;
                // Typed text is the default content. With a characters range it is replaced for
                // every cell below.
                string formulaCustomCharactersContent = CharactersToAdd;
                for (int iDestinationColumn = PuRangeDestination.StartColumn, iColumn = PuRange.StartColumn; iDestinationColumn < PuRangeDestination.StartColumn + PuRangeDestination.Columns; iDestinationColumn++, iColumn++, currentCustomCharacterColumn++) {
                    // The row counters are reset at each new column, so each column is walked from
                    // the top of all three ranges.
                    for (int currentCustomCharacterRow = PuRangeCharactersToAdd?.StartRow ?? 0, iDestinationRow = PuRangeDestination.StartRow, iRow = PuRange.StartRow; iDestinationRow < PuRangeDestination.StartRow + PuRangeDestination.Rows; iDestinationRow++, iRow++, currentCustomCharacterRow++) {
                        // The source cell is referenced by address, so generated formulas read its
                        // text rather than a copy of it.
                        string cell = PuRange.GetRangeAddress(iColumn, iRow);
                        FormulaParamAddress cellRangeFormula = FormulaParamAddress.Create(cell);

                        if (PuRangeCharactersToAdd != null) {
                            string customCharactersCell;
                            // A single-cell characters range supplies the same cell to every
                            // target; otherwise the cell at the matching offset is used.
                            if (PuRangeCharactersToAdd.Rows == 1 && PuRangeCharactersToAdd.Columns == 1) {
                                customCharactersCell = PuRange.GetRangeAddress(PuRangeCharactersToAdd.StartColumn, PuRangeCharactersToAdd.StartRow);
                            } else {
                                customCharactersCell = PuRange.GetRangeAddress(currentCustomCharacterColumn, currentCustomCharacterRow);
                            }
                            // In formulas mode the content stays as a cell address, so the result
                            // follows later edits of that cell. In values mode it becomes the
                            // cell's current text, which is null for an empty cell.
                            formulaCustomCharactersContent = customCharactersCell;
                            if (IsInsertAsValues) {  //'Add string value                         
                                // Value2 is dynamic and may hold a non-string such as a number
                                // or an empty cell, so it is converted to text here.
                                formulaCustomCharactersContent = ((object)ConstantsExcel.Instance.ActiveSheet.Range[customCharactersCell].Value2)?.ToString();
                            }
                        }

                        if (IsAddAfter) {
                            if (IsNWords) {     //Add after N Words				
                                // Adding after N words uses SUBSTITUTE on the Nth space. That
                                // space is replaced with a value built from the separator and the
                                // content, in that order. Text with fewer than N spaces is left
                                // unchanged, as Excel's SUBSTITUTE does when the instance is not
                                // found.
                                FormulaParamStr separator = FormulaParamStr.Create(" ");
                                //Add value as...
                                FormulaParamStrBase valueFormula;
                                // Only a characters range in formulas mode builds an address-based
                                // value. Typed text and values mode build a literal string.
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    valueFormula = FormulaParamAddress.Create(separator, formulaCustomCharactersContent);
                                } else {
                                    valueFormula = FormulaParamStr.Create(" ", formulaCustomCharactersContent);
                                }
                                FormulaParamInt iterationFormula = FormulaParamInt.Create(NWordsCustomCharacters);
                                string formula = FormulaHelper.Instance.Substitute(cellRangeFormula, separator, valueFormula, iterationFormula);
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(formula);
                                // The formula must be written first so Excel computes it; reading
                                // Value2 and writing it back then replaces the formula with its
                                // result.
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            } else if (IsNCharacters) {    //Add after N Characters                  
                                // Substring(1) drops the first character of the returned formula
                                // text, so the length expression can be nested inside the RIGHT
                                // call below.
                                string len = FormulaHelper.Instance.Len(cellRangeFormula).Substring(1);
                                // Keeps everything after the first N characters. With N = 3 and
                                // "abcdef", LEFT gives "abc" and RIGHT(LEN-3) gives "def", so the
                                // content lands between them.
                                string formula = FormulaHelper.Instance.Right(cellRangeFormula, FormulaParamAddress.Create($"{len}-{NCharactersCustomCharacters}")).Substring(1);
                                FormulaParamInt lenFormula = FormulaParamInt.Create(NCharactersCustomCharacters);
                                string leftFormula = FormulaHelper.Instance.Left(cellRangeFormula, lenFormula);
                                string concatenationFormula;
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    concatenationFormula = FormulaHelper.Instance.CombineAddresses(leftFormula, formulaCustomCharactersContent, formula);
                                } else {
                                    // Typed or read text is placed in an Excel string literal with
                                    // its double quotes doubled. For example, a"b becomes "a""b"
                                    // inside the formula.
                                    concatenationFormula = leftFormula + "&\"" + formulaCustomCharactersContent?.Replace("\"", "\"\"") + "\"&" + formula;
                                }
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(concatenationFormula);
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            } else if (IsFirstOccurrenceOf) {     //Add after first occurrence of  
                                FormulaParamStr findTextFormula = FormulaParamStr.Create(FirstOccurrenceCustomCharacters);
                                FormulaParamStrBase replaceTextFormula;
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    replaceTextFormula = FormulaParamAddress.Create(findTextFormula, formulaCustomCharactersContent);
                                } else {
                                    replaceTextFormula = FormulaParamStr.Create(FirstOccurrenceCustomCharacters, formulaCustomCharactersContent);
                                }
                                FormulaParamInt iterationFormula = FormulaParamInt.Create(1);
                                string formula = FormulaHelper.Instance.Substitute(cellRangeFormula, findTextFormula, replaceTextFormula, iterationFormula);
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(formula);
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            } else if (IsEveryOccurrenceOf) {     //Add after every occurrence of    
                                FormulaParamStr findTextFormula = FormulaParamStr.Create(EveryOccurrenceCustomCharacters);
                                FormulaParamStrBase replaceTextFormula;
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    replaceTextFormula = FormulaParamAddress.Create(findTextFormula, formulaCustomCharactersContent);
                                } else {
                                    replaceTextFormula = FormulaParamStr.Create(EveryOccurrenceCustomCharacters, formulaCustomCharactersContent);
                                }
                                // With no instance argument, SUBSTITUTE replaces every match, so
                                // the content is added after each occurrence of the search text.
                                string formula = FormulaHelper.Instance.Substitute(cellRangeFormula, findTextFormula, replaceTextFormula);
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(formula);
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            }
                        } else if (IsAddBefore) {
                            // For N above 1, the (N−1)th space gets a value with the content
                            // placed after the separator, so the content starts word N. SUBSTITUTE
                            // does not accept an instance of 0, so for N = 1 a different formula
                            // is built instead.
                            if (IsNWords) {      //Add before N Words			   
                                FormulaParamStr separator;
                                if (NWordsCustomCharacters > 1) {
                                    separator = FormulaParamStr.Create(" ");
                                } else {
                                    // For N = 1, the separator is the text read from the source
                                    // row and column on the destination's worksheet, with null
                                    // when that cell is empty.
                                    string value = ((object)PuRangeDestination.Worksheet.Cells[iRow, iColumn].Value2)?.ToString();
                                    separator = FormulaParamStr.Create(value);
                                }
                                FormulaParamStrBase valueFormula;
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    // For N = 1 the content is placed before the separator, so it
                                    // ends up ahead of the existing text.
                                    valueFormula = NWordsCustomCharacters > 1 ? FormulaParamAddress.Create(separator, formulaCustomCharactersContent) : FormulaParamAddress.Create(formulaCustomCharactersContent, separator);
                                } else {
                                    valueFormula = NWordsCustomCharacters > 1 ? FormulaParamStr.Create(separator.Param, formulaCustomCharactersContent) : FormulaParamStr.Create(formulaCustomCharactersContent, separator.Param);
                                }
                                // N−1 selects the space just before word N; for example, N = 3
                                // targets the second space.
                                FormulaParamInt iterationFormula = FormulaParamInt.Create(NWordsCustomCharacters - 1);
                                string formula;
                                if (NWordsCustomCharacters > 1) {
                                    formula = FormulaHelper.Instance.Substitute(cellRangeFormula, separator, valueFormula, iterationFormula);
                                } else {
                                    // For N = 1 the formula is built with TEXTJOIN from the cell
                                    // and the prepared value, since there is no earlier space to
                                    // replace.
                                    formula = FormulaHelper.Instance.TextJoin(cellRangeFormula, false, valueFormula);
                                }                             
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(formula);
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            } else if (IsNCharacters) {        //Add before N Characters            
                                string len = FormulaHelper.Instance.Len(cellRangeFormula).Substring(1);
                                FormulaParamAddress _rightFormula;
                                // N = 1 keeps the whole text on the right and avoids a "len-0"
                                // expression.
                                if (NCharactersCustomCharacters == 1) {
                                    _rightFormula = FormulaParamAddress.Create($"{len}");
                                } else {
                                    _rightFormula = FormulaParamAddress.Create($"{len}-{NCharactersCustomCharacters - 1}");
                                }
                                string formula = FormulaHelper.Instance.Right(cellRangeFormula, _rightFormula).Substring(1);
                                // LEFT takes N−1 characters. With N = 3 and "abcdef", the result
                                // is "ab", then the content, then "cdef". With N = 1 it takes
                                // nothing, so the content becomes a prefix.
                                FormulaParamInt lenFormula = FormulaParamInt.Create(NCharactersCustomCharacters - 1);
                                string leftFormula = FormulaHelper.Instance.Left(cellRangeFormula, lenFormula);
                                string concatenationFormula;
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    concatenationFormula = FormulaHelper.Instance.CombineAddresses(leftFormula, formulaCustomCharactersContent, formula);
                                } else {
                                    concatenationFormula = leftFormula + "&\"" + formulaCustomCharactersContent?.Replace("\"", "\"\"") + "\"&" + formula;
                                }
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(concatenationFormula);  
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            } else if (IsFirstOccurrenceOf) {     //Add before first occurrence of   
                                FormulaParamStr findTextFormula = FormulaParamStr.Create(FirstOccurrenceCustomCharacters);
                                FormulaParamStrBase replaceTextFormula;
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    replaceTextFormula = FormulaParamAddress.Create(formulaCustomCharactersContent, findTextFormula);
                                } else {
                                    replaceTextFormula = FormulaParamStr.Create(formulaCustomCharactersContent, FirstOccurrenceCustomCharacters);
                                }
                                FormulaParamInt iterationFormula = FormulaParamInt.Create(1);
                                string formula = FormulaHelper.Instance.Substitute(cellRangeFormula, findTextFormula, replaceTextFormula, iterationFormula);
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(formula);
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            } else if (IsEveryOccurrenceOf) {     //Add before every occurrence of   
                                FormulaParamStr findTextFormula = FormulaParamStr.Create(EveryOccurrenceCustomCharacters);
                                FormulaParamStrBase replaceTextFormula;
                                if (PuRangeCharactersToAdd != null && IsInsertAsFormulas) {
                                    replaceTextFormula = FormulaParamAddress.Create(formulaCustomCharactersContent, findTextFormula);
                                } else {
                                    replaceTextFormula = FormulaParamStr.Create(formulaCustomCharactersContent, EveryOccurrenceCustomCharacters);
                                }
                                string formula = FormulaHelper.Instance.Substitute(cellRangeFormula, findTextFormula, replaceTextFormula);
                                ((Range)PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn]).SetFormula(formula);
                                if (IsInsertAsValues) {
                                    PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2 = PuRangeDestination.Worksheet.Cells[iDestinationRow, iDestinationColumn].Value2;
                                }
                            }
                        }
                    }
                }
                // Usage is recorded once per run, and only when every cell was written without an
                // exception.
                FeatureUsageManager.Update("EXCEL.CHARACTERS.ADD", 1);
            } catch (Exception e) {
                LogHelper.Error(e);
            } finally {
                // Runs in finally, so the dialog closes after success and after a logged error
                // alike. The null-conditional call skips it when no handler is set.
                Close?.Invoke();
            }
        }

        #endregion
    }
}
