/*
 * Supplies the long tooltip texts for ribbon groups, buttons and menus as static Func<string>
 * fields, one field per control name, so each text is built only when a caller invokes the
 * delegate, not when the class loads. Most delegates return a Translations property as is. The
 * currency, date and preference delegates also pass it through string.Format with a value read
 * from the current culture or environment at that moment. Group delegates return an empty string,
 * and each menu returns the same text as its default button. No field reads another, so they can
 * be invoked in any order and any number of times.
 */
using System;
using System.Globalization;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.Ribbon.Properties
{
    /// <summary>
    /// Holds only static fields and no instance members, so callers reach it as a lookup table by
    /// field name. Because every entry is a lambda, its body runs again on each invocation and
    /// reflects the culture at that moment, not at type initialisation. The fields are not
    /// readonly, so assigning a new lambda to one changes the text that every later caller in the
    /// application domain receives.
    /// </summary>
    internal class RibbonConstantsSupertipExcel
    {
        #region Groups

        /// <summary>
        /// Every group delegate below returns string.Empty, so a group has no tooltip text of its
        /// own. It can still be invoked the same way as a button delegate, and the caller gets an
        /// empty string, not null.
        /// </summary>
        internal static Func<string> groupHelp = () => string.Empty;
        internal static Func<string> groupInsert = () => string.Empty;
        internal static Func<string> groupCharts = () => string.Empty;
        internal static Func<string> groupMove = () => string.Empty;
        internal static Func<string> groupMerge = () => string.Empty;
        internal static Func<string> groupText = () => string.Empty;
        internal static Func<string> groupFormat = () => string.Empty;
        internal static Func<string> groupCells = () => string.Empty;
        internal static Func<string> groupClean = () => string.Empty;
        internal static Func<string> groupData = () => string.Empty;
        internal static Func<string> groupPreferences = () => string.Empty;
        internal static Func<string> groupFormulas = () => string.Empty;
        internal static Func<string> groupFile = () => string.Empty;


        #endregion
        #region Buttons and Menus

        #region Help
        /// <summary>
        /// A default button and its menu return the same Translations property, so both controls
        /// show identical text. This pairing repeats in Charts, Swap, Flip, Characters, Case,
        /// Format Numbers, Format Currency, Format Date, Select and File. Editing one side of a
        /// pair without the other makes the button and its drop-down describe the action
        /// differently.
        /// </summary>
        internal static Func<string> btnDefaultHelp = () => Translations.LEARN_HOW_TO_GET_THE_MOST_OUT_OF_ZALTAVAN_AND_LEARN_USEFUL_SHORTCUTS_AND_TIPS_TO_BOOST_YOUR_PRODUCTIVITY;
        internal static Func<string> menuHelp = () => Translations.LEARN_HOW_TO_GET_THE_MOST_OUT_OF_ZALTAVAN_AND_LEARN_USEFUL_SHORTCUTS_AND_TIPS_TO_BOOST_YOUR_PRODUCTIVITY;
        /// <summary>
        /// Plain entries like this one return the property directly, with no formatting and no
        /// culture-dependent argument.
        /// </summary>
        internal static Func<string> btnFind = () => Translations.FIND_AND_LAUNCH_ANY_ZALTAVAN_FEATURE;
        internal static Func<string> btnExcelShortcuts = () => Translations.IMPROVE_GREATLY_YOUR_PRODUCTIVITY_BY_LEARNING_THIS_LIST_OF_KEYBOARD_SHORTCUTS_FOR_EXCEL_AND_OTHER_APPLICATIONS;
        #endregion

        #region Insert
        internal static Func<string> btnInsertExcelTemplates = () => Translations.DON_T_START_FROM_SCRATCH_PICK_UP_A_TEMPLATE_FROM_THIS_LIBRARY;

        #endregion

        #region Charts

        #region Format
        /// <summary>
        /// The copy and paste entries describe two steps of one action: the paste text refers to
        /// dimensions copied earlier. Both texts should stay consistent if either is reworded.
        /// </summary>
        internal static Func<string> btnCopyChartDimensionsExcel = () => Translations.COPY_THE_EXTERNAL_AND_INTERNAL_DIMENSIONS_OF_A_CHART_YOU_CAN_THEN_APPLY_THEM_TO_OTHER_CHARTS_RATHER_THAN_MANUALLY_TRYING_TO_MAKE_THEM_SAME_SIZE;
        internal static Func<string> btnPasteChartDimensionsExcel = () => Translations.APPLY_THE_DIMENSIONS_YOU_COPIED_PREVIOUSLY_TO_ALL_SELECTED_CHARTS;
        #endregion

        #region Create

        /// <summary>
        /// The default and menu texts sum up the whole menu. Each of the four create entries below
        /// names a single chart type from that summary.
        /// </summary>
        internal static Func<string> btnDefaultCharts = () => Translations.CREATE_ADVANCED_CHARTS_SUCH_AS_MEKKO_SANKEY_WATERFALL_AND_TORNADO_CHARTS;
        internal static Func<string> menuCharts = () => Translations.CREATE_ADVANCED_CHARTS_SUCH_AS_MEKKO_SANKEY_WATERFALL_AND_TORNADO_CHARTS;
        internal static Func<string> btnCreateMekkoChart = () => Translations.CREATE_MEKKO_CHART_BASED_ON_THE_DATA_PROVIDED_IN_THE_DATA_SHEET;
        internal static Func<string> btnCreateSankeyChart = () => Translations.CREATE_SANKEY_CHART_BASED_ON_THE_DATA_PROVIDED_IN_THE_DATA_SHEET;
        internal static Func<string> btnCreateWaterfallChart = () => Translations.CREATE_WATERFALL_CHART_BASED_ON_THE_DATA_PROVIDED_IN_THE_DATA_SHEET;
        internal static Func<string> btnCreateTornadoChart = () => Translations.CREATE_TORNADO_CHART_BASED_ON_THE_DATA_PROVIDED_IN_THE_DATA_SHEET;
        #endregion

        #endregion

        #region Move

        #region Swap
        /// <summary>
        /// The default and menu texts describe swapping positions. The format-swap entry below
        /// covers the narrower case of two ranges only.
        /// </summary>
        internal static Func<string> btnDefaultSwap = () => Translations.SWAP_THE_POSITIONS_OF_TWO_SELECTED_RANGES_SHAPES_OR_CHARTS;
        internal static Func<string> menuSwap = () => Translations.SWAP_THE_POSITIONS_OF_TWO_SELECTED_RANGES_SHAPES_OR_CHARTS;
        internal static Func<string> btnSwapFormat = () => Translations.SWAP_THE_FORMAT_OF_TWO_SELECTED_RANGES;

        #endregion

        #region Flip

        /// <summary>
        /// The default and menu texts name both directions. The two entries below each describe a
        /// single direction.
        /// </summary>
        internal static Func<string> btnDefaultFlip = () => Translations.FLIP_THE_SELECTED_RANGE_HORIZONTALLY_OR_VERTICALLY;
        internal static Func<string> menuFlip = () => Translations.FLIP_THE_SELECTED_RANGE_HORIZONTALLY_OR_VERTICALLY;
        internal static Func<string> btnFlipVertically = () => Translations.FLIP_THE_SELECTED_RANGE_VERTICALLY_SO_THAT_THE_FIRST_COLUMN_IN_THE_RANGE_BECOMES_THE_LAST_AND_THE_LAST_COLUMN_BECOMES_THE_FIRST;
        internal static Func<string> btnFlipHorizontally = () => Translations.FLIP_THE_SELECTED_RANGE_HORIZONTALLY_SO_THAT_THE_TOP_ROW_IN_THE_RANGE_BECOMES_THE_BOTTOM_ONE_AND_THE_BOTTOM_ROW_BECOMES_THE_TOP_ONE;
        #endregion

        #region Transpose
        internal static Func<string> btnTranspose = () => Translations.CREATE_A_TRANSPOSED_COPY_OF_YOUR_RANGE_WHERE_ROWS_ARE_PUT_IN_COLUMNS_AND_COLUMNS_IN_ROWS;

        #endregion

        #endregion

        #region Merge Cells
        /// <summary>
        /// The three merge entries are independent, and each returns its own property with no
        /// pairing.
        /// </summary>
        internal static Func<string> btnCenterAcrossSelection = () => Translations.ALIGN_THE_CONTENT_OF_THE_SELECTED_CELL_S_AT_THE_CENTER;
        internal static Func<string> btnMergedCellsManager = () => Translations.FIND_AND_SELECTIVELY_UNMERGE_ALL_MERGED_CELLS_IN_THE_ACTIVE_SHEET;
        internal static Func<string> btnConcatenate = () => Translations.CONCATENATE_THE_CONTENT_OF_A_RANGE_INTO_A_SINGLE_COLUMN_ROW_OR_SINGLE_CELL;
        #endregion

        #region Text

        #region Characters

        /// <summary>
        /// The default and menu texts describe both adding and removing characters. The add and
        /// remove entries below each cover one of those two operations.
        /// </summary>
        internal static Func<string> btnDefaultCharacters = () => Translations.ADD_OR_REMOVE_CHARACTERS_TO_FROM_THE_SELECTED_RANGE;
        internal static Func<string> menuCharacters = () => Translations.ADD_OR_REMOVE_CHARACTERS_TO_FROM_THE_SELECTED_RANGE;
        internal static Func<string> btnCharactersAdd = () => Translations.ADD_CUSTOM_CHARACTERS_AT_A_SPECIFIED_POSITION_WITHIN_AN_EXISTING_STRING_OF_TEXT;
        internal static Func<string> btnCharactersRemove = () => Translations.EASILY_CLEAN_YOUR_DATA_BY_REMOVING_CHARACTERS_FROM_WITHIN_AN_EXISTING_STRING_OF_TEXT;
        #endregion

        #region Case

        /// <summary>
        /// The default and menu texts describe case changes in general. The five entries below each
        /// name one target case: lower, upper, proper, sentence and toggle.
        /// </summary>
        internal static Func<string> btnDefaultCase = () => Translations.CHANGE_THE_LETTER_CASE_OF_ALL_TEXTS_IN_THE_SELECTED_RANGE;
        internal static Func<string> menuCase = () => Translations.CHANGE_THE_LETTER_CASE_OF_ALL_TEXTS_IN_THE_SELECTED_RANGE;
        internal static Func<string> btnCaseLower = () => Translations.CHANGE_THE_CASE_OF_TEXT_WITHIN_THE_SELECTED_RANGE_TO_LOWER_CASE;
        internal static Func<string> btnCaseUpper = () => Translations.CHANGE_THE_CASE_OF_TEXT_WITHIN_THE_SELECTED_RANGE_TO_UPPER_CASE;
        internal static Func<string> btnCaseProper = () => Translations.CHANGE_THE_CASE_OF_TEXT_WITHIN_THE_SELECTED_RANGE_TO_PROPER_CASE;
        internal static Func<string> btnCaseSentence = () => Translations.CHANGE_THE_CASE_OF_TEXT_WITHIN_THE_SELECTED_RANGE_TO_SENTENCE_CASE_CHANGING_ONLY_THE_FIRST_LETTER_OF_EACH_SENTENCE_INTO_UPPER_CASE;
        internal static Func<string> btnToggleCase = () => Translations.CHANGE_THE_CASE_OF_TEXT_WITHIN_THE_SELECTED_RANGE_TO_TOGGLE_CASE;
        #endregion
        #endregion

        #region Format

        /// <summary>
        /// This entry sits outside the number, currency and date sub-groups and returns plain text.
        /// </summary>
        internal static Func<string> btnReplaceColor = () => Translations.REPLACE_ONE_TEXT_COLOR_BY_ANOTHER_IN_THE_ACTIVE_SHEET;

        #region Format Numbers

        /// <summary>
        /// The default and menu texts describe all scales at once. The six entries below each name
        /// a single scale, from plain numbers through percentage base points.
        /// </summary>
        internal static Func<string> btnDefaultFormatNumbers = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_NUMBERS_THOUSANDS_MILLIONS_OR_BILLIONS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;
        internal static Func<string> menuFormatNumbers = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_NUMBERS_THOUSANDS_MILLIONS_OR_BILLIONS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;
        internal static Func<string> btnFormatAsNumbers = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_NUMBERS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;
        internal static Func<string> btnFormatAsThousands = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_THOUSANDS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;
        internal static Func<string> btnFormatAsMillions = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_MILLIONS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;
        internal static Func<string> btnFormatAsBillions = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_BILLIONS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;
        internal static Func<string> btnFormatAsPercentagePoints = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_PERCENTAGE_POINTS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;
        internal static Func<string> btnFormatAsPercentageBasePoints = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_PERCENTAGE_BASE_POINTS_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED;

        #endregion

        #region Format Currency

        /// <summary>
        /// Each currency delegate formats its Translations text with
        /// NumberFormatInfo.CurrentInfo.CurrencySymbol, which is read from the current thread's
        /// culture on every call. For example, the argument is "$" under en-US and "€" under fr-FR,
        /// so one delegate can yield two texts if the culture changes between calls. If a
        /// translated text contains no placeholder, string.Format ignores the argument and returns
        /// the text unchanged.
        /// </summary>
        internal static Func<string> btnDefaultFormatCurrency = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_THOUSANDS_MILLIONS_OR_BILLIONS_X_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        /// <summary>
        /// This menu entry repeats the default entry's format string and argument, so both produce
        /// identical text for the same culture.
        /// </summary>
        internal static Func<string> menuFormatCurrency = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_THOUSANDS_MILLIONS_OR_BILLIONS_X_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        /// <summary>
        /// The remaining currency entries follow the same pattern. Each one differs from the others
        /// only in which Translations format string it uses.
        /// </summary>
        internal static Func<string> btnFormatCurrency = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_X_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsThousands = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_THOUSAND_X_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsMillions = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_MILLION_X_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        internal static Func<string> btnFormatCurrencyAsBillions = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_BILLION_X_THE_VALUES_IN_THESE_CELLS_REMAIN_UNCHANGED, NumberFormatInfo.CurrentInfo.CurrencySymbol);
        #endregion

        #region Format Date

        /// <summary>
        /// The date separator comes from DateTimeFormatInfo.CurrentInfo at call time, for example
        /// "/" under en-US or "." under de-DE. It fills each gap between year, month and day in the
        /// text. Because of the null-conditional, a null CurrentInfo would pass null, which
        /// string.Format renders as empty text instead of throwing.
        /// </summary>
        internal static Func<string> btnDefaultFormatDate = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_DATES_USING_THE_YYYYXMMXDD_FORMAT, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        /// <summary>
        /// The default, menu and year-month-day entries share one format string and one argument,
        /// so all three return the same text.
        /// </summary>
        internal static Func<string> menuFormatDate = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_DATES_USING_THE_YYYYXMMXDD_FORMAT, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsYyyyMmDd = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_DATES_USING_THE_YYYYXMMXDD_FORMAT, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        /// <summary>
        /// The day-month-year and month-day-year entries also take the separator as their only
        /// argument. They differ from the entry above only in the order of the date parts in the
        /// text.
        /// </summary>
        internal static Func<string> btnFormatDateAsDdMmYyyy = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_DATES_USING_THE_DDXMMXYYYY_FORMAT, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        internal static Func<string> btnFormatDateAsMmDdYyyy = () => string.Format(Translations.FORMAT_ALL_SELECTED_CELLS_AS_DATES_USING_THE_MMXDDXYYYY_FORMAT, DateTimeFormatInfo.CurrentInfo?.DateSeparator);
        /// <summary>
        /// The long-date entry skips string.Format and returns its Translations text as is, so no
        /// separator is inserted here.
        /// </summary>
        internal static Func<string> btnFormatDateAsLongDate = () => Translations.FORMAT_ALL_SELECTED_CELLS_AS_DATES_USING_THE_LONG_DATE_FORMAT;

        #endregion

        #endregion

        #region Borders

        /// <summary>
        /// The three border entries are independent plain texts with no default/menu pairing.
        /// </summary>
        internal static Func<string> btnVerticalBorders = () => Translations.ADD_VERTICAL_BORDERS_TO_THE_SELECTION;
        internal static Func<string> btnHorizontalBorders = () => Translations.ADD_HORIZONTAL_BORDERS_TO_THE_SELECTION;
        internal static Func<string> btnAllBorders = () => Translations.ADD_ALL_BORDERS_TO_THE_SELECTION;
        #endregion

        #region Select

        /// <summary>
        /// The default and menu texts describe selecting by a condition. The entries below each
        /// name one condition, such as fill colour, text colour, font style, border style,
        /// visibility or merging.
        /// </summary>
        internal static Func<string> btnDefaultSelect = () => Translations.SELECT_ALL_CELLS_MEETING_SPECIFIED_CONDITION;
        internal static Func<string> menuSelect = () => Translations.SELECT_ALL_CELLS_MEETING_SPECIFIED_CONDITION;
        internal static Func<string> btnSelectFillColor = () => Translations.SELECT_ALL_CELLS_IN_THE_ACTIVE_SHEET_THAT_HAVE_THE_SAME_FILL_COLOR_AS_THE_CURRENTLY_SELECTED_CELL;
        internal static Func<string> btnSelectTextColor = () => Translations.SELECT_ALL_CELLS_IN_THE_ACTIVE_SHEET_THAT_HAVE_THE_SAME_TEXT_COLOR_AS_THE_CURRENTLY_SELECTED_CELL;
        internal static Func<string> btnSelectBold = () => Translations.SELECT_ALL_CELLS_IN_THE_ACTIVE_SHEET_WITH_BOLD_TEXT;
        internal static Func<string> btnSelectItalic = () => Translations.SELECT_ALL_CELLS_IN_THE_ACTIVE_SHEET_WITH_ITALIC_TEXT;
        internal static Func<string> btnSelectUnderline = () => Translations.SELECT_ALL_CELLS_IN_THE_ACTIVE_SHEET_WITH_UNDERLINED_TEXT;
        internal static Func<string> btnSelectBorderStyle = () => Translations.SELECT_ALL_CELLS_IN_THE_ACTIVE_SHEET_THAT_HAVE_THE_SAME_BORDER_STYLE_AS_THE_CURRENTLY_SELECTED_CELL;
        internal static Func<string> btnSelectVisible = () => Translations.SELECT_ALL_VISIBLE_CELLS_IN_THE_ACTIVE_SHEET;
        internal static Func<string> btnSelectMergedCells = () => Translations.SELECT_ALL_MERGED_CELLS_IN_THE_ACTIVE_SHEET;
        /// <summary>
        /// The unhide and linked-picture entries share this region with the select entries but
        /// return plain texts that are unrelated to them.
        /// </summary>
        internal static Func<string> btnShowAllCells = () => Translations.UNHIDE_ALL_ROWS_AND_COLUMNS_IN_THE_ACTIVE_SHEET;
        internal static Func<string> btnCreateLinkedPicture = () => Translations.CREATE_A_LINKED_PICTURE_OF_THE_SELECTION_THAT_CAN_BE_USED_AS_A_DYNAMIC_PREVIEW_ELSEWHERE_IN_YOUR_WORKBOOK;
        #endregion

        #region Clean

        /// <summary>
        /// Both clean entries return plain texts.
        /// </summary>
        internal static Func<string> btnDeleteEmptyCells = () => Translations.DELETE_ALL_EMPTY_CELLS_IN_THE_SELECTED_RANGE;
        internal static Func<string> btnCleanFormulas = () => Translations.CLEAN_ALL_FORMULAS_IN_THE_ACTIVE_SHEET_FOR_INSTANCE_SHEET1A1_WILL_BE_REPLACED_BY_A1_IN_SHEET1_TO_MAKE_FORMULAS_EASIER_TO_READ;
        #endregion

        #region Data

        /// <summary>
        /// The two data entries return plain texts and take no formatting argument.
        /// </summary>
        internal static Func<string> btnCopyPasteVisibleCells = () => Translations.COPY_ONLY_THE_VISIBLE_CELLS_IN_ONE_COLUMN_OF_A_FILTERED_LIST_AND_PASTE_THEM_ONLY_TO_THE_VISIBLE_CELLS_OF_THE_DESTINATION_COLUMN;
        internal static Func<string> btnUnPivotTable = () => Translations.TRANSFORMS_DATA_FROM_A_TABLE_WITH_ROWS_AND_COLUMNS_INTO_A_DATABASE_FORMAT_WITH_EACH_VALUE_FROM_THE_FIRST_COLUMN_REPEATED_ON_A_DIFFERENT_ROW_FOR_EACH_COLUMN_OF_THE_SOURCE_TABLE;
        #endregion

        #region Preferences

        /// <summary>
        /// Each preference delegate passes Environment.NewLine as its format argument, so the
        /// tooltip breaks onto a new line wherever the translated text puts the placeholder. On
        /// Windows that value is "\r\n". Like the culture values above, it is read on each call.
        /// </summary>
        internal static Func<string> btnPointerOnOff = () => string.Format(Translations.ACTIVATE_THE_POINTER_TO_HIGHLIGHT_THE_ENTIRE_ROWS_AND_COLUMNS_IN_YOUR_SELECTION, Environment.NewLine);
        internal static Func<string> btnAutoFitOnOff = () => string.Format(Translations.ACTIVATE_AUTOFIT_TO_AUTOMATICALLY_ADJUST_THE_WIDTH_OF_YOUR_COLUMNS_BASED_ON_THE_QUANTITY_OF_TEXT_THEY_CONTAIN, Environment.NewLine);
        internal static Func<string> btnCalendarOnOff = () => string.Format(Translations.AUTOMATICALLY_SHOW_A_CALENDAR_POPUP_WHEN_A_CELL_IN_DATE_FORMAT_IS_SELECTED_THE_CALENDAR_CAN_STILL_BE_OPENED_FROM_THE_RIGHT_CLICK_MENU_FOR_ANY_CELL, Environment.NewLine);
        #endregion

        #region Formulas

        /// <summary>
        /// The formula entries return plain Translations texts. None of them depends on culture or
        /// environment at call time.
        /// </summary>
        internal static Func<string> btnChangeAbsoluteRelative = () => Translations.CONVERTS_SELECTED_FORMULAS_FROM_ABSOLUTE_TO_RELATIVE_OR_FROM_RELATIVE_TO_ABSOLUTE;
        internal static Func<string> btnCalculateSelection = () => Translations.CALCULATE_ONLY_SELECTED_CELLS;
        internal static Func<string> btnAdvancedFunctions = () => Translations.VIEW_THE_LIST_OF_ADVANCED_FUNCTIONS_THAT_ZALTAVAN_ENABLES_YOU_TO_BRING_INTO_YOUR_SPREADSHEET;
        internal static Func<string> btnEditDirectlyInCells = () => Translations.TOGGLE_BETWEEN_THE_FORMULA_EDITION_MODE_AND_THE_AUDITING_MODE_SENDING_YOU_TO_THE_CELLS_REFERENCES_IN_YOUR_FORMULA;
        internal static Func<string> btnPasteExactFormula = () => Translations.PASTE_FORMULAS_FROM_ONE_RANGE_TO_ANOTHER_WITHOUT_UPDATING_REFERENCES;
        #endregion

        #region File

        /// <summary>
        /// The default and menu texts cover both saving and sending. The five entries below each
        /// describe one file action.
        /// </summary>
        internal static Func<string> btnDefaultSaveAndSend = () => Translations.SAVE_THIS_WORKBOOK_OR_SEND_IT_BY_EMAIL;
        internal static Func<string> menuSaveAndSend = () => Translations.SAVE_THIS_WORKBOOK_OR_SEND_IT_BY_EMAIL;
        internal static Func<string> btnFileSendAsAttachment = () => Translations.SEND_THIS_WORKBOOK_AS_ATTACHMENT_IN_A_NEW_OUTLOOK_EMAIL;
        internal static Func<string> btnFileSaveWorkbook = () => Translations.SAVE_THE_CURRENT_WORKBOOK;
        internal static Func<string> btnRenameWorkbook = () => Translations.RENAME_THE_CURRENT_WORKBOOK_NO_NEED_TO_CLOSE_IT_FIRST;
        internal static Func<string> btnSetPassword = () => Translations.ADD_A_PASSWORD_TO_PROTECT_YOUR_WORKBOOK;
        internal static Func<string> btnRemovePassword = () => Translations.REMOVE_PASSWORD_PROTECTION_FROM_THE_WORKBOOK;
        #endregion

        #endregion
    }
}
