/*
 * Supplies the label text for the Excel ribbon's groups and buttons, one static delegate per
 * control, in regions that follow the ribbon's sections from Help through File. Each delegate runs
 * when it is invoked, not when the class loads, so its text comes from Translations and the
 * current thread culture at the moment of the call. Most entries return a translated string
 * directly. The currency and date entries build their text with string.Format from the culture's
 * currency symbol or date separator, and a few entries return an empty label.
 */
using PuCommon.Properties;
using System;
using System.Globalization;
using System.Windows;

namespace ZalbeVik.Model.CustomUI.Ribbon.Properties
{
    /// <summary>
    /// Holds only static fields and no instance state. The fields are not readonly, so any code
    /// with internal access can replace a delegate, and every later caller then sees the new one.
    /// </summary>
    internal class RibbonConstantsLabelsExcel
    {
        #region Help
        /// <summary>
        /// Using a lambda instead of a plain string means Translations is read again on each call.
        /// No value is captured when the type initializes.
        /// </summary>
        internal static Func<string> groupHelp = () => Translations.HELP;
        /// <summary>
        /// Returns an empty string, not null, so callers get a valid label of zero length. The
        /// other string.Empty entries below behave the same way.
        /// </summary>
        internal static Func<string> btnDefaultHelp = () => string.Empty;
        internal static Func<string> btnFind = () => Translations.FIND_A_FEATURE;
        internal static Func<string> btnExcelShortcuts = () => Translations.KEYBOARD_SHORTCUTS;
        #endregion Help

        #region Insert
        internal static Func<string> groupInsert = () => Translations.INSERT;
        internal static Func<string> btnInsertExcelTemplates = () => Translations.TEMPLATES;
        #endregion Insert

        #region Charts
        internal static Func<string> groupCharts = () => Translations.CHARTS;
        internal static Func<string> btnCopyChartDimensionsExcel = () => string.Empty;
        internal static Func<string> btnPasteChartDimensionsExcel = () => string.Empty;
        /// <summary>
        /// Returns the same resource as groupCharts, so the group and its default button get
        /// identical text.
        /// </summary>
        internal static Func<string> btnDefaultCharts = () => Translations.CHARTS;
        internal static Func<string> btnCreateMekkoChart = () => Translations.CREATE_MEKKO_CHART;
        internal static Func<string> btnCreateSankeyChart = () => Translations.CREATE_SANKEY_CHART;
        internal static Func<string> btnCreateWaterfallChart = () => Translations.CREATE_WATERFALL_CHART;
        internal static Func<string> btnCreateTornadoChart = () => Translations.CREATE_TORNADO_CHART;
        #endregion Charts

        #region Move
        internal static Func<string> groupMove = () => Translations.MOVE;
        internal static Func<string> btnDefaultSwap = () => Translations.SWAP;
        internal static Func<string> btnSwapFormat = () => Translations.SWAP_FORMAT_ONLY;
        internal static Func<string> btnDefaultFlip = () => Translations.FLIP;
        internal static Func<string> btnFlipVertically = () => Translations.FLIP_VERTICALLY;
        internal static Func<string> btnFlipHorizontally = () => Translations.FLIP_HORIZONTALLY;
        internal static Func<string> btnTranspose = () => Translations.TRANSPOSE;
        #endregion Move

        #region Merge
        internal static Func<string> groupMerge = () => Translations.MERGE;
        internal static Func<string> btnCenterAcrossSelection = () => Translations.CENTER_ACROSS;
        internal static Func<string> btnMergedCellsManager = () => Translations.MERGED_CELLS;
        internal static Func<string> btnConcatenate = () => Translations.CONCATENATE;
        #endregion Merge

        #region Text
        internal static Func<string> groupText = () => Translations.TEXT;
        internal static Func<string> btnDefaultCharacters = () => Translations.CHARACTERS;
        internal static Func<string> btnCharactersAdd = () => Translations.ADD_CHARACTERS;
        internal static Func<string> btnCharactersRemove = () => Translations.REMOVE_CHARACTERS;
        internal static Func<string> btnDefaultCase = () => Translations.CHANGE_CASE;
        internal static Func<string> btnCaseLower = () => Translations.LOWER_CASE;
        internal static Func<string> btnCaseUpper = () => Translations.UPPER_CASE;
        internal static Func<string> btnCaseProper = () => Translations.PROPER_CASE;
        internal static Func<string> btnCaseSentence = () => Translations.SENTENCE_CASE;
        internal static Func<string> btnToggleCase = () => Translations.TOGGLE_CASE;
        #endregion Text

        #region Format
        internal static Func<string> groupFormat = () => Translations.FORMAT;
        internal static Func<string> btnReplaceColor = () => Translations.REPLACE_TEXT_COLOR;
        internal static Func<string> btnDefaultFormatNumbers = () => Translations.FORMAT_NUMBERS;
        internal static Func<string> btnFormatAsNumbers = () => Translations.FORMAT_AS_NUMBERS;
        internal static Func<string> btnFormatAsThousands = () => Translations.FORMAT_AS_THOUSANDS;
        internal static Func<string> btnFormatAsMillions = () => Translations.FORMAT_AS_MILLIONS;
        internal static Func<string> btnFormatAsBillions = () => Translations.FORMAT_AS_BILLIONS;
        internal static Func<string> btnFormatAsPercentagePoints = () => Translations.FORMAT_AS_PERCENTAGE_POINTS;
        internal static Func<string> btnFormatAsPercentageBasePoints = () => Translations.FORMAT_AS_PERCENTAGE_BASE_POINTS;
        internal static Func<string> btnDefaultFormatCurrency = () => Translations.FORMAT_CURRENCY;
        /// <summary>
        /// NumberFormatInfo.CurrentInfo follows the current thread culture at call time, and
        /// string.Format puts its CurrencySymbol into the template's {0} slot. For example, the
        /// symbol is $ under en-US and € under fr-FR. Only one argument is passed, so a template
        /// with an index above 0 or unbalanced braces throws FormatException when the delegate
        /// runs, not when the class loads.
        /// </summary>
        internal static Func<string> btnFormatCurrency = () => string.Format(Translations.FORMAT_AS_X, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsThousands = () => string.Format(Translations.FORMAT_AS_THOUSANDS_X, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsMillions = () => string.Format(Translations.FORMAT_AS_MILLIONS_X, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsBillions = () => string.Format(Translations.FORMAT_AS_BILLIONS_X, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnDefaultFormatDate = () => Translations.FORMAT_DATE;
        /// <summary>
        /// If CurrentInfo were null, the ?. chain would yield null, and string.Format renders a
        /// null argument as an empty string, so the text would show no separator. Under en-US the
        /// separator is "/" and under de-DE it is ".", so the same template gives different text
        /// per culture. All three date patterns here share this path.
        /// </summary>
        internal static Func<string> btnFormatDateAsYyyyMmDd = () => string.Format(Translations.FORMAT_AS_YYYYXMMXDD, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsDdMmYyyy = () => string.Format(Translations.FORMAT_AS_DDXMMXYYYY, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsMmDdYyyy = () => string.Format(Translations.FORMAT_AS_MMXDDXYYYY, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsLongDate = () => Translations.FORMAT_AS_LONG_DATE;
        /// <summary>
        /// The three border buttons return empty labels, while RibbonConstantsScreentipExcel gives
        /// them text.
        /// </summary>
        internal static Func<string> btnVerticalBorders = () => string.Empty;
        internal static Func<string> btnHorizontalBorders = () => string.Empty;
        internal static Func<string> btnAllBorders = () => string.Empty;
        #endregion Format

        #region Cells
        internal static Func<string> groupCells = () => Translations.CELLS;
        internal static Func<string> btnDefaultSelect = () => Translations.SELECT_CELLS;
        internal static Func<string> btnSelectFillColor = () => Translations.SELECT_CELLS_WITH_SAME_FILL_COLOR;
        internal static Func<string> btnSelectTextColor = () => Translations.SELECT_CELLS_WITH_SAME_TEXT_COLOR;
        internal static Func<string> btnSelectBold = () => Translations.SELECT_CELLS_WITH_BOLD_TEXT;
        internal static Func<string> btnSelectItalic = () => Translations.SELECT_CELLS_WITH_ITALIC_TEXT;
        internal static Func<string> btnSelectUnderline = () => Translations.SELECT_CELLS_WITH_UNDERLINED_TEXT;
        internal static Func<string> btnSelectBorderStyle = () => Translations.SELECT_CELLS_WITH_SAME_BORDER_STYLE;
        internal static Func<string> btnSelectVisible = () => Translations.SELECT_VISIBLE_CELLS;
        internal static Func<string> btnSelectMergedCells = () => Translations.SELECT_MERGED_CELLS;
        internal static Func<string> btnShowAllCells = () => Translations.SHOW_ALL_CELLS;
        /// <summary>
        /// Uses the LINKED_PICTURE_SHORT resource, whereas the screentip class uses
        /// CREATE_LINKED_PICTURE_PROPER_CASE for the same control.
        /// </summary>
        internal static Func<string> btnCreateLinkedPicture = () => Translations.LINKED_PICTURE_SHORT;
        /// <summary>
        /// Sits inside the Cells region but carries the group prefix. Region placement has no
        /// effect on behavior, since regions only fold the source.
        /// </summary>
        internal static Func<string> groupClean = () => Translations.CLEANER;
        internal static Func<string> btnDeleteEmptyCells = () => Translations.DELETE_EMPTY_CELLS;
        internal static Func<string> btnCleanFormulas = () => Translations.CLEAN_FORMULAS;
        #endregion Cells

        #region Data
        internal static Func<string> groupData = () => Translations.DATA;
        internal static Func<string> btnCopyPasteVisibleCells = () => Translations.PASTE_VISIBLE_ONLY;
        internal static Func<string> btnUnPivotTable = () => Translations.UNPIVOT;
        #endregion Data

        #region Preferences
        internal static Func<string> groupPreferences = () => Translations.PREFERENCES;
        /// <summary>
        /// Each On/Off entry returns one fixed label whatever the feature's state. Nothing here
        /// reads whether the feature is on.
        /// </summary>
        internal static Func<string> btnPointerOnOff = () => Translations.POINTER;
        internal static Func<string> btnAutoFitOnOff = () => Translations.AUTOFIT;
        internal static Func<string> btnCalendarOnOff = () => Translations.CALENDAR;
        #endregion Preferences

        #region Formulas
        internal static Func<string> groupFormulas = () => Translations.FORMULAS;
        internal static Func<string> btnChangeAbsoluteRelative = () => Translations.ABSOLUTE_RELATIVE;
        internal static Func<string> btnCalculateSelection = () => Translations.CALCULATE_SELECTION;
        internal static Func<string> btnAdvancedFunctions = () => Translations.ADVANCED_FUNCTIONS;
        internal static Func<string> btnEditDirectlyInCells = () => string.Empty;
        internal static Func<string> btnPasteExactFormula = () => string.Empty;
        #endregion Formulas

        #region File
        internal static Func<string> groupFile = () => Translations.FILE;
        /// <summary>
        /// Returns an empty label for the default Save and Send button, while its screentip
        /// counterpart returns text.
        /// </summary>
        internal static Func<string> btnDefaultSaveAndSend = () => string.Empty;
        internal static Func<string> btnFileSendAsAttachment = () => Translations.SEND_WORKBOOK;
        internal static Func<string> btnFileSaveWorkbook = () => Translations.SAVE_WORKBOOK;
        internal static Func<string> btnRenameWorkbook = () => Translations.RENAME_WORKBOOK;
        internal static Func<string> btnSetPassword = () => Translations.ADD_PASSWORD;
        internal static Func<string> btnRemovePassword = () => Translations.REMOVE_PASSWORD;
        #endregion File
    }
}
