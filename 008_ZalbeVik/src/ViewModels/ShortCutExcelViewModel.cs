/*
 * Builds the Excel keyboard-shortcut list shown to the user as groups of entries, each pairing a
 * translated title key with a translated description key. Initialize gathers ten groups in a fixed
 * order and replaces ShortCutGroups with a new collection built from them. Four protected
 * overrides supply Excel's entries for the file management, copy and paste, formatting and
 * selection lists declared by the base view model. Three static builders create the data, date and
 * time, and formula groups, which exist only in this class.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PowerUser.Model.Enums;
using PowerUser.Model.Shortcuts;
using PowerUser.ViewModels;
using PuCommon.Properties;

namespace ZalbeVik.ViewModels
{
    class ShortCutExcelViewModel : ShortCutViewModel
    {
        /// <summary>
        /// Marks these shortcuts as belonging to Excel for the shared shortcut view model.
        /// </summary>
        protected override OfficeApplication OfficeApplication => OfficeApplication.Excel;

        /// <summary>
        /// The collection starts empty, so anything reading ShortCutGroups before Initialize gets
        /// an empty collection rather than null.
        /// </summary>
        private ObservableCollection<ShortcutGroup> _shortCutGroups = new ObservableCollection<ShortcutGroup>();

        public ObservableCollection<ShortcutGroup> ShortCutGroups
        {
            get { return _shortCutGroups; }
            // The new value is assigned through SetProperty instead of writing the field directly,
            // so the change goes through the base view model's property handling.
            set { SetProperty(() => ShortCutGroups, ref _shortCutGroups, value); }
        }

        internal void Initialize()
        {
            // Each call rebuilds every group from scratch and swaps in a new collection, so
            // calling it twice replaces the groups instead of duplicating them.
            ShortCutGroups = new ObservableCollection<ShortcutGroup>(GetShortcutGroups());
        }

        private List<ShortcutGroup> GetShortcutGroups()
        {
            // The order of this list is the order of the groups in ShortCutGroups. The first seven
            // calls are not declared in this class. The last three are the static builders defined
            // below.
            List<ShortcutGroup> result = new List<ShortcutGroup>()
                {
                    FileManagementShortcuts(),
                    CopyAndPasteShortcuts(),
                    CancelAndRepeatShortcuts(),
                    FormattingShortcuts(),
                    SelectionShortcuts(),
                    TextShortcuts(),
                    GetDataShortcuts(),
                    GetDateAndTimeShortcuts(),
                    GetFormulaShortcuts(),
                    NavigateInWindowsShortcuts()
                };
            return result;
        }

        /// <summary>
        /// Excel's file management entries, which all act on worksheets: adding a new sheet, and
        /// renaming or deleting the active sheet.
        /// </summary>
        protected override List<Shortcut> GetFileManagementShortcuts()
        {
            return new List<Shortcut>()
                {
                    new Shortcut(Translations.SHORTCUT_ADD_NEW_SHEET,
                                 Translations.SHORTCUT_TEXT_ADD_NEW_SHEET),
                    new Shortcut(Translations.SHORTCUT_RENAME_ACTIVE_SHEET,
                                 Translations.SHORTCUT_TEXT_RENAME_ACTIVE_SHEET),
                    new Shortcut(Translations.SHORTCUT_DELETE_ACTIVE_SHEET,
                                 Translations.SHORTCUT_TEXT_DELETE_ACTIVE_SHEET)
                };
        }

        /// <summary>
        /// Excel's copy and paste entries: duplicating, pasting as formula or as value, deleting
        /// the selection, and inserting cells, rows or columns.
        /// </summary>
        protected override List<Shortcut> GetCopyAndPasteShortcuts()
        {
            return new List<Shortcut>()
                {
                    new Shortcut(Translations.SHORTCUT_DUPLICATE,
                                 Translations.SHORTCUT_TEXT_DUPLICATE),
                    new Shortcut(Translations.SHORTCUT_PASTE_AS_FORMULA,
                                 Translations.SHORTCUT_TEXT_PASTE_AS_FORMULA),
                    new Shortcut(Translations.SHORTCUT_PASTE_AS_VALUE,
                                 Translations.SHORTCUT_TEXT_PASTE_AS_VALUE),
                    new Shortcut(Translations.SHORTCUT_DELETE_SELECTION,
                                 Translations.SHORTCUT_TEXT_DELETE_SELECTION),
                    new Shortcut(Translations.SHORTCUT_INSERT_CELLS_ROWS_COLUMNS,
                                 Translations.SHORTCUT_TEXT_INSERT_CELLS_ROWS_COLUMNS)
                };
        }

        /// <summary>
        /// Nine formatting entries, covering removing fill colour, removing or adding borders (all,
        /// external, thick), autofitting columns and rows, percentage format, and opening the
        /// format dialog.
        /// </summary>
        protected override List<Shortcut> GetFormattingShortcuts()
        {
            return new List<Shortcut>()
                {
                    new Shortcut(Translations.SHORTCUT_REMOVE_FILL_COLOR,
                                 Translations.SHORTCUT_TEXT_REMOVE_FILL_COLOR),
                    new Shortcut(Translations.SHORTCUT_REMOVE_BORDERS,
                                 Translations.SHORTCUT_TEXT_REMOVE_BORDERS),
                    new Shortcut(Translations.SHORTCUT_ADD_BORDERS_ALL,
                                 Translations.SHORTCUT_TEXT_ADD_BORDERS_ALL),
                    new Shortcut(Translations.SHORTCUT_ADD_BORDERS_EXTERNAL,
                                 Translations.SHORTCUT_TEXT_ADD_BORDERS_EXTERNAL),
                    new Shortcut(Translations.SHORTCUT_ADD_BORDERS_THICK,
                                 Translations.SHORTCUT_TEXT_ADD_BORDERS_THICK),
                    new Shortcut(Translations.SHORTCUT_AUTOFIT_COLUMNS,
                                 Translations.SHORTCUT_TEXT_AUTOFIT_COLUMNS),
                    new Shortcut(Translations.SHORTCUT_AUTOFIT_ROWS,
                                 Translations.SHORTCUT_TEXT_AUTOFIT_ROWS),
                    new Shortcut(Translations.SHORTCUT_FORMAT_AS_PERCENTAGE,
                                 Translations.SHORTCUT_TEXT_FORMAT_AS_PERCENTAGE),
                    new Shortcut(Translations.SHORTCUT_OPEN_THE_FORMAT_DIALOG_BOX,
                                 Translations.SHORTCUT_TEXT_OPEN_THE_FORMAT_DIALOG_BOX)
                };
        }

        /// <summary>
        /// Three selection entries: selecting the current row, selecting the current column, and
        /// hiding the active row.
        /// </summary>
        protected override List<Shortcut> GetSelectionShortcuts()
        {
            return new List<Shortcut>()
                {
                    new Shortcut(Translations.SHORTCUT_SELECT_CURRENT_ROW,
                                 Translations.SHORTCUT_TEXT_SELECT_CURRENT_ROW),
                    new Shortcut(Translations.SHORTCUT_SELECT_CURRENT_COLUMN,
                                 Translations.SHORTCUT_TEXT_SELECT_CURRENT_COLUMN),
                    new Shortcut(Translations.SHORTCUT_HIDE_ACTIVE_ROW,
                                 Translations.SHORTCUT_TEXT_HIDE_ACTIVE_ROW)
                };
        }

        /// <summary>
        /// Builds the group from its translated heading and then appends eight entries. The method
        /// is static because it reads no instance state.
        /// </summary>
        private static ShortcutGroup GetDataShortcuts()
        {
            ShortcutGroup shortcutGroup = new ShortcutGroup(Translations.DATA_SHORTCUTS);

            // Shortcuts is used right after construction, so these calls rely on the ShortcutGroup
            // constructor having created the collection. Each Add appends, so the order of these
            // statements is the order of the entries in the group.
            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_MERGE_CELLS,
                                           Translations.SHORTCUT_TEXT_MERGE_CELLS));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_UNMERGE_CELLS,
                                           Translations.SHORTCUT_TEXT_UNMERGE_CELLS));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_FILTER_REMOVE_FILTER,
                                           Translations.SHORTCUT_TEXT_FILTER_REMOVE_FILTER));

            // The title and description keys for showing the values of a filter or of a validation
            // list.
            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations
                                                      .SHORTCUT_DISPLAY_VALUES_IN_THE_FILTER_OR_IN_THE_VALIDATION_LIST,
                                           Translations
                                                      .SHORTCUT_TEXT_DISPLAY_VALUES_IN_THE_FILTER_OR_IN_THE_VALIDATION_LIST));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TICK_OR_UN_TICK_A_BOX_IN_A_FILTER_S_LIST,
                                           Translations.SHORTCUT_TEXT_TICK_OR_UN_TICK_A_BOX_IN_A_FILTER_S_LIST));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_CREATE_A_TABLE_WITH_THE_ACTIVE_RANGE,
                                           Translations.SHORTCUT_TEXT_CREATE_A_TABLE_WITH_THE_ACTIVE_RANGE));

            // From this entry on, the title key carries the SHORTCUT_TITLE_ prefix, as in the date
            // and time and formula groups. Anyone adding a translation must use the key exactly as
            // written here.
            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_CREATE_A_PIVOT_TABLE_WITH_THE_ACTIVE_RANGE,
                                           Translations.SHORTCUT_TEXT_CREATE_A_PIVOT_TABLE_WITH_THE_ACTIVE_RANGE));

            // The last of the eight data entries, for flash-filling the selected range.
            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_FLASH_FILL_THE_SELECTED_RANGE,
                                           Translations.SHORTCUT_TEXT_FLASH_FILL_THE_SELECTED_RANGE));

            return shortcutGroup;
        }

        /// <summary>
        /// Builds the date and time group with two entries in order: insert the current date, then
        /// insert the current time.
        /// </summary>
        private static ShortcutGroup GetDateAndTimeShortcuts()
        {
            ShortcutGroup shortcutGroup = new ShortcutGroup(Translations.DATE_AND_TIME_SHORTCUTS);

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_INSERT_CURRENT_DATE,
                                           Translations.SHORTCUT_TEXT_INSERT_CURRENT_DATE));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_INSERT_CURRENT_TIME,
                                           Translations.SHORTCUT_TEXT_INSERT_CURRENT_TIME));

            return shortcutGroup;
        }

        /// <summary>
        /// Builds the formula group with eight entries in this order: edit the active cell, view
        /// and insert named ranges, paste to the right, paste down, accept Excel's suggested
        /// formula, add a line break, sum the cells above, and extend the formula bar.
        /// </summary>
        private static ShortcutGroup GetFormulaShortcuts()
        {
            ShortcutGroup shortcutGroup = new ShortcutGroup(Translations.FORMULA_SHORTCUTS);

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_EDIT_ACTIVE_CELL,
                                           Translations.SHORTCUT_TEXT_EDIT_ACTIVE_CELL));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_VIEW_AND_INSERT_NAMED_RANGES,
                                           Translations.SHORTCUT_TEXT_VIEW_AND_INSERT_NAMED_RANGES));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_PASTE_TO_THE_RIGHT,
                                           Translations.SHORTCUT_TEXT_PASTE_TO_THE_RIGHT));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_PASTE_DOWN,
                                           Translations.SHORTCUT_TEXT_PASTE_DOWN));

            // The entry for accepting the formula Excel suggests while typing.
            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_VALIDATES_THE_FORMULA_SUGGESTED_BY_EXCEL,
                                           Translations.SHORTCUT_TEXT_VALIDATES_THE_FORMULA_SUGGESTED_BY_EXCEL));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_ADD_A_LINE_BREAK_IN_YOUR_FORMULA,
                                           Translations.SHORTCUT_TEXT_ADD_A_LINE_BREAK_IN_YOUR_FORMULA));

            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_SUM_ALL_THE_CELLS_ABOVE,
                                           Translations.SHORTCUT_TEXT_SUM_ALL_THE_CELLS_ABOVE));

            // The final entry, so it appears last in the formula group.
            shortcutGroup.Shortcuts
                         .Add(new Shortcut(Translations.SHORTCUT_TITLE_EXTEND_THE_FORMULA_BAR,
                                           Translations.SHORTCUT_TEXT_EXTEND_THE_FORMULA_BAR));

            return shortcutGroup;
        }
    }
}
