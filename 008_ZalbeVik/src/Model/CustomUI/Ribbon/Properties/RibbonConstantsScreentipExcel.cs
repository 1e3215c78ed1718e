/*
 * Supplies screentip text for the same Excel ribbon controls whose labels come from
 * RibbonConstantsLabelsExcel, with matching field names and regions. It adds menu* entries for
 * drop-down menus, which have no label entry. Every value is a static delegate evaluated on each
 * call, so Translations and the current culture are read when the tip is requested. Group entries
 * and most menu entries return an empty string, while most buttons return a *_PROPER_CASE
 * resource. Currency and date tips are built with string.Format from the culture's currency symbol
 * or date separator, the same way as the labels.
 */
using PuCommon.Properties;
using System;
using System.Globalization;
using System.Windows;

namespace ZalbeVik.Model.CustomUI.Ribbon.Properties
{
    /// <summary>
    /// Like the labels class, it holds only mutable static fields, and replacing one affects every
    /// later caller. It declares no btnReplaceColor, which the labels class has.
    /// </summary>
    internal class RibbonConstantsScreentipExcel
    {
        #region Help
        /// <summary>
        /// Returns an empty string rather than null, so the group has a zero-length tip. Every
        /// group* field in this class does the same.
        /// </summary>
        internal static Func<string> groupHelp = () => string.Empty;
        internal static Func<string> btnDefaultHelp = () => Translations.HELP_PROPER_CASE;
        internal static Func<string> menuHelp = () => string.Empty;
        internal static Func<string> btnFind = () => Translations.FIND_FEATURES_PROPER_CASE;
        internal static Func<string> btnExcelShortcuts = () => Translations.KEYBOARD_SHORTCUTS_PROPER_CASE;
        #endregion Help

        #region Insert
        internal static Func<string> groupInsert = () => string.Empty;
        internal static Func<string> btnInsertExcelTemplates = () => Translations.TEMPLATES_PROPER_CASE;
        #endregion Insert

        #region Charts
        internal static Func<string> groupCharts = () => string.Empty;
        /// <summary>
        /// The copy and paste chart dimension buttons have empty labels, so these tips are their
        /// only text from the two classes.
        /// </summary>
        internal static Func<string> btnCopyChartDimensionsExcel = () => Translations.COPY_CHART_DIMENSIONS_PROPER_CASE;
        internal static Func<string> btnPasteChartDimensionsExcel = () => Translations.PASTE_CHART_DIMENSIONS_PROPER_CASE;
        /// <summary>
        /// The default Charts button gets its own tip resource, unlike its label, which reuses the
        /// group's text.
        /// </summary>
        internal static Func<string> btnDefaultCharts = () => Translations.CREATE_CHARTS_PROPER_CASE;
        internal static Func<string> menuCharts = () => string.Empty;
        internal static Func<string> btnCreateMekkoChart = () => Translations.CREATE_MEKKO_CHART_PROPER_CASE;
        internal static Func<string> btnCreateSankeyChart = () => Translations.CREATE_SANKEY_CHART_PROPER_CASE;
        internal static Func<string> btnCreateWaterfallChart = () => Translations.CREATE_WATERFALL_CHART_PROPER_CASE;
        internal static Func<string> btnCreateTornadoChart = () => Translations.CREATE_TORNADO_CHART_PROPER_CASE;
        #endregion Charts

        #region Move
        internal static Func<string> groupMove = () => string.Empty;
        internal static Func<string> btnDefaultSwap = () => Translations.SWAP_POSITIONS_PROPER_CASE;
        internal static Func<string> menuSwap = () => string.Empty;
        internal static Func<string> btnSwapFormat = () => Translations.SWAP_FORMAT_ONLY_PROPER_CASE;
        internal static Func<string> btnDefaultFlip = () => Translations.FLIP_PROPER_CASE;
        internal static Func<string> menuFlip = () => string.Empty;
        internal static Func<string> btnFlipVertically = () => Translations.FLIP_VERTICALLY_PROPER_CASE;
        internal static Func<string> btnFlipHorizontally = () => Translations.FLIP_HORIZONTALLY_PROPER_CASE;
        internal static Func<string> btnTranspose = () => Translations.TRANSPOSE_PROPER_CASE;
        #endregion Move

        #region Merge
        internal static Func<string> groupMerge = () => string.Empty;
        internal static Func<string> btnCenterAcrossSelection = () => Translations.CENTER_ACROSS_PROPER_CASE;
        internal static Func<string> btnMergedCellsManager = () => Translations.MERGED_CELLS_PROPER_CASE;
        internal static Func<string> btnConcatenate = () => Translations.CONCATENATE_PROPER_CASE;
        #endregion Merge


        #region Text
        internal static Func<string> groupText = () => string.Empty;
        /// <summary>
        /// This tip uses a combined add-or-remove resource, while the label for this button uses
        /// the plain CHARACTERS resource.
        /// </summary>
        internal static Func<string> btnDefaultCharacters = () => Translations.ADD_OR_REMOVE_CHARACTERS_PROPER_CASE;
        internal static Func<string> menuCharacters = () => string.Empty;
        internal static Func<string> btnCharactersAdd = () => Translations.ADD_CHARACTERS_PROPER_CASE;
        internal static Func<string> btnCharactersRemove = () => Translations.REMOVE_CHARACTERS_PROPER_CASE;
        internal static Func<string> btnDefaultCase = () => Translations.CHANGE_CASE_PROPER_CASE;
        internal static Func<string> menuCase = () => string.Empty;
        internal static Func<string> btnCaseLower = () => Translations.LOWER_CASE_PROPER_CASE;
        internal static Func<string> btnCaseUpper = () => Translations.UPPER_CASE_PROPER_CASE;
        /// <summary>
        /// Returns Translations.PROPER_CASE, the same resource the labels class uses for this
        /// button, so the label and the tip match.
        /// </summary>
        internal static Func<string> btnCaseProper = () => Translations.PROPER_CASE;
        internal static Func<string> btnCaseSentence = () => Translations.SENTENCE_CASE_PROPER_CASE;
        internal static Func<string> btnToggleCase = () => Translations.TOGGLE_CASE_PROPER_CASE;
        #endregion Text

        #region Format
        internal static Func<string> groupFormat = () => string.Empty;
        internal static Func<string> btnDefaultFormatNumbers = () => Translations.FORMAT_NUMBERS_PROPER_CASE;
        internal static Func<string> menuFormatNumbers = () => string.Empty;
        internal static Func<string> btnFormatAsNumbers = () => Translations.FORMAT_AS_NUMBERS_PROPER_CASE;
        internal static Func<string> btnFormatAsThousands = () => Translations.FORMAT_AS_THOUSANDS_PROPER_CASE;
        internal static Func<string> btnFormatAsMillions = () => Translations.FORMAT_AS_MILLIONS_PROPER_CASE;
        internal static Func<string> btnFormatAsBillions = () => Translations.FORMAT_AS_BILLIONS_PROPER_CASE;
        internal static Func<string> btnFormatAsPercentagePoints = () => Translations.FORMAT_AS_PERCENTAGE_POINTS_PROPER_CASE;
        internal static Func<string> btnFormatAsPercentageBasePoints = () => Translations.FORMAT_AS_PERCENTAGE_BASE_POINTS_PROPER_CASE;
        internal static Func<string> btnDefaultFormatCurrency = () => Translations.FORMAT_CURRENCY_PROPER_CASE;
        internal static Func<string> menuFormatCurrency = () => string.Empty;
        /// <summary>
        /// Formats the current culture's CurrencySymbol into the template's {0} slot on each call.
        /// For example, if the thread switches from en-US to ja-JP, the symbol changes from $ to ¥
        /// on the next call. Only index 0 is supplied, so a template with a higher index throws
        /// FormatException when the tip is requested.
        /// </summary>
        internal static Func<string> btnFormatCurrency = () => string.Format(Translations.FORMAT_AS_X_PROPER_CASE, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsThousands = () => string.Format(Translations.FORMAT_AS_THOUSANDS_X_PROPER_CASE, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsMillions = () => string.Format(Translations.FORMAT_AS_MILLIONS_X_PROPER_CASE, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsBillions = () => string.Format(Translations.FORMAT_AS_BILLIONS_X_PROPER_CASE, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnDefaultFormatDate = () => Translations.FORMAT_DATE_PROPER_CASE;
        internal static Func<string> menuFormatDate = () => string.Empty;
        /// <summary>
        /// A null from the ?. chain would reach string.Format as a null argument and become an
        /// empty string. With en-US the separator is "/" and with de-DE it is ".". The long-date
        /// tip below takes no separator at all.
        /// </summary>
        internal static Func<string> btnFormatDateAsYyyyMmDd = () => string.Format(Translations.FORMAT_AS_YYYYXMMXDD_PROPER_CASE, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsDdMmYyyy = () => string.Format(Translations.FORMAT_AS_DDXMMXYYYY_PROPER_CASE, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsMmDdYyyy = () => string.Format(Translations.FORMAT_AS_MMXDDXYYYY_PROPER_CASE, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsLongDate = () => Translations.FORMAT_AS_LONG_DATE_PROPER_CASE;
        /// <summary>
        /// The border buttons have tip text here although their labels are empty, so the tip is
        /// their only text from these classes.
        /// </summary>
        internal static Func<string> btnVerticalBorders = () => Translations.VERTICAL_BORDERS_PROPER_CASE;
        internal static Func<string> btnHorizontalBorders = () => Translations.HORIZONTAL_BORDERS_PROPER_CASE;
        internal static Func<string> btnAllBorders = () => Translations.ALL_BORDERS_PROPER_CASE;
        #endregion Format

        #region Cells
        internal static Func<string> groupCells = () => string.Empty;
        internal static Func<string> btnDefaultSelect = () => Translations.SELECT_CELLS_MEETING_SPECIFIED_CONDITION_PROPER_CASE;
        /// <summary>
        /// This is the only menu entry with text, and it returns the same resource as
        /// btnDefaultSelect.
        /// </summary>
        internal static Func<string> menuSelect = () => Translations.SELECT_CELLS_MEETING_SPECIFIED_CONDITION_PROPER_CASE;
        internal static Func<string> btnSelectFillColor = () => Translations.SELECT_CELLS_WITH_SAME_FILL_COLOR_PROPER_CASE;
        internal static Func<string> btnSelectTextColor = () => Translations.SELECT_CELLS_WITH_SAME_TEXT_COLOR_PROPER_CASE;
        internal static Func<string> btnSelectBold = () => Translations.SELECT_CELLS_WITH_BOLD_TEXT_PROPER_CASE;
        internal static Func<string> btnSelectItalic = () => Translations.SELECT_CELLS_WITH_ITALIC_TEXT_PROPER_CASE;
        internal static Func<string> btnSelectUnderline = () => Translations.SELECT_CELLS_WITH_UNDERLINED_TEXT_PROPER_CASE;
        internal static Func<string> btnSelectBorderStyle = () => Translations.SELECT_CELLS_WITH_SAME_BORDER_STYLE_PROPER_CASE;
        internal static Func<string> btnSelectVisible = () => Translations.SELECT_VISIBLE_CELLS_PROPER_CASE;
        internal static Func<string> btnSelectMergedCells = () => Translations.SELECT_MERGED_CELLS_PROPER_CASE;
        internal static Func<string> btnShowAllCells = () => Translations.SHOW_ALL_CELLS_PROPER_CASE;
        internal static Func<string> btnCreateLinkedPicture = () => Translations.CREATE_LINKED_PICTURE_PROPER_CASE;
        /// <summary>
        /// Returns an empty tip like the other groups, even though it sits inside the Cells region.
        /// </summary>
        internal static Func<string> groupClean = () => string.Empty;
        internal static Func<string> btnDeleteEmptyCells = () => Translations.DELETE_EMPTY_CELLS_PROPER_CASE;
        internal static Func<string> btnCleanFormulas = () => Translations.CLEAN_FORMULAS_PROPER_CASE;
        #endregion Cells

        #region Data
        internal static Func<string> groupData = () => string.Empty;
        /// <summary>
        /// Each class names its own resource for the same control, so changing the resource used
        /// here leaves the label class untouched.
        /// </summary>
        internal static Func<string> btnCopyPasteVisibleCells = () => Translations.COPY_PASTE_VISIBLE_CELLS_ONLY_PROPER_CASE;
        internal static Func<string> btnUnPivotTable = () => Translations.UNPIVOT_TABLE_PROPER_CASE;
        #endregion Data

        #region Preferences
        internal static Func<string> groupPreferences = () => string.Empty;
        /// <summary>
        /// On/Off tips are fixed strings and do not vary with the feature's current state.
        /// </summary>
        internal static Func<string> btnPointerOnOff = () => Translations.POINTER_ON_OFF_PROPER_CASE;
        internal static Func<string> btnAutoFitOnOff = () => Translations.AUTOFIT_ON_OFF_PROPER_CASE;
        internal static Func<string> btnCalendarOnOff = () => Translations.CALENDAR_ON_OFF_PROPER_CASE;
        #endregion Preferences

        #region Formulas
        internal static Func<string> groupFormulas = () => string.Empty;
        internal static Func<string> btnChangeAbsoluteRelative = () => Translations.CONVERT_FORMULAS_ABSOLUTE_OR_RELATIVE_PROPER_CASE;
        internal static Func<string> btnCalculateSelection = () => Translations.CALCULATE_SELECTION_PROPER_CASE;
        internal static Func<string> btnAdvancedFunctions = () => Translations.ADVANCED_FUNCTIONS_PROPER_CASE;
        /// <summary>
        /// The label for this button is empty, so this tip is its only text. The same holds for
        /// btnPasteExactFormula below.
        /// </summary>
        internal static Func<string> btnEditDirectlyInCells = () => Translations.TOGGLE_BETWEEN_EDIT_AND_AUDIT_MODES_PROPER_CASE;
        internal static Func<string> btnPasteExactFormula = () => Translations.PASTE_EXACT_FORMULA_PROPER_CASE;
        #endregion Formulas

        #region File
        internal static Func<string> groupFile = () => string.Empty;
        /// <summary>
        /// The default Save and Send button has text only here, since its label is empty.
        /// menuSaveAndSend below returns an empty tip.
        /// </summary>
        internal static Func<string> btnDefaultSaveAndSend = () => Translations.SAVE_AND_SEND_PROPER_CASE;
        internal static Func<string> menuSaveAndSend = () => string.Empty;
        internal static Func<string> btnFileSendAsAttachment = () => Translations.SEND_AS_ATTACHMENT_PROPER_CASE;
        internal static Func<string> btnFileSaveWorkbook = () => Translations.SAVE_WORKBOOK_PROPER_CASE;
        internal static Func<string> btnRenameWorkbook = () => Translations.RENAME_WORKBOOK_PROPER_CASE;
        internal static Func<string> btnSetPassword = () => Translations.ADD_PASSWORD_PROPER_CASE;
        internal static Func<string> btnRemovePassword = () => Translations.REMOVE_PASSWORD_PROPER_CASE;
        #endregion File
    }
}
