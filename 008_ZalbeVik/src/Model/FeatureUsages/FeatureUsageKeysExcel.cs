/*
 * Defines the string keys that identify Excel feature usages. Each key is dot-separated: "EXCEL.",
 * then a feature segment, then an action segment. The class implements IFeatureUsageKeys through
 * three properties, which hand out the tab-explorer keys to code that holds only the interface.
 * Every other key is an internal constant that Excel-specific code references directly.
 */
using PowerUser.Model.FeatureUsages;

namespace ZalbeVik.Model.FeatureUsages
{
    internal class FeatureUsageKeysExcel : IFeatureUsageKeys
    {
        /// <summary>
        /// Keys for inserting items from the library, one per source, plus an update key for maps.
        /// </summary>
        internal const string LIBRARY_TEMPLATES_INSERT = "EXCEL.LIBRARY.TEMPLATES.INSERT";
        internal const string LIBRARY_ICONS_INSERT = "EXCEL.LIBRARY.ICONS.INSERT";
        internal const string LIBRARY_LOCAL_PICTURES_INSERT = "EXCEL.LIBRARY.LOCAL_PICTURES.INSERT";
        internal const string LIBRARY_PEXELS_IMAGES_INSERT = "EXCEL.LIBRARY.PEXELS_IMAGES.INSERT";
        internal const string LIBRARY_BING_PICTURES_INSERT = "EXCEL.LIBRARY.BING_PICTURES.INSERT";
        internal const string LIBRARY_CLEARBIT_LOGOS_INSERT = "EXCEL.LIBRARY.CLEARBIT_LOGOS.INSERT";
        internal const string LIBRARY_CHARTS_INSERT = "EXCEL.LIBRARY.CHARTS.INSERT";
        internal const string LIBRARY_MAPS_INSERT = "EXCEL.LIBRARY.MAPS.INSERT";
        internal const string LIBRARY_MAPS_UPDATE = "EXCEL.LIBRARY.MAPS.UPDATE";

        /// <summary>
        /// These properties return the Excel constants below, so code written against
        /// IFeatureUsageKeys records Excel-prefixed keys without knowing the host.
        /// </summary>
        public string TabExplorerActivate => TAB_EXPLORER_ACTIVATE;
        public string TabExplorerOpenFileDirectory => TAB_EXPLORER_OPEN_FILE_DIRECTORY;
        public string TabExplorerRename => TAB_EXPLORER_RENAME;

        /// <summary>
        /// The constants stay internal and accessible, so Excel code can also use them directly
        /// without going through the interface.
        /// </summary>
        internal const string TAB_EXPLORER_ACTIVATE = "EXCEL.TAB_EXPLORER.ACTIVATE";
        internal const string TAB_EXPLORER_OPEN_FILE_DIRECTORY = "EXCEL.TAB_EXPLORER.OPEN_FILE_DIRECTORY";
        internal const string TAB_EXPLORER_RENAME = "EXCEL.TAB_EXPLORER.RENAME";

        // charts
        internal const string MEKKO_CHART_CREATE_UPDATE = "EXCEL.MEKKO_CHART.CREATE_UPDATE";
        internal const string SANKEY_CHART_CREATE_UPDATE = "EXCEL.SANKEY_CHART.CREATE_UPDATE";
        internal const string TORNADO_CHART_CREATE_UPDATE = "EXCEL.TORNADO_CHART.CREATE_UPDATE";
        internal const string WATERFALL_CHART_CREATE_UPDATE = "EXCEL.WATERFALL_CHART.CREATE_UPDATE";

        /// <summary>
        /// Keys for single range or cell operations. The middle segment names the feature, and the
        /// last names the action recorded.
        /// </summary>
        internal const string PASTE_CHART_DIMENSIONS = "EXCEL.PASTE_CHART_DIMENSION.PASTE";
        /// <summary>
        /// The swap keys carry an extra segment naming what is swapped: ranges, shapes or range
        /// formats.
        /// </summary>
        internal const string SWAP_RANGES = "EXCEL.SWAP.RANGES.SWAP";
        internal const string SWAP_SHAPES = "EXCEL.SWAP.SHAPES.SWAP";
        internal const string SWAP_RANGES_FORMAT = "EXCEL.SWAP.RANGES_FORMAT.SWAP";
        internal const string TRANSPOSE_RANGE = "EXCEL.TRANSPOSE_RANGE.TRANSPOSE";
        internal const string FLIP_RANGE = "EXCEL.FLIP_RANGE.FLIP";
        internal const string CENTER_ACROSS_SELECTION = "EXCEL.CENTER_ACROSS_SELECTION.CENTER";
        internal const string MERGED_CELLS_UNMERGE = "EXCEL.MERGE_CELLS.UNMERGE";
        internal const string CONCATENATE_CELLS = "EXCEL.CONCATENATE_CELLS.CONCATENATE";
        internal const string CHARACTERS_ADD = "EXCEL.CHARACTERS.ADD";
        internal const string CHARACTERS_REMOVE = "EXCEL.CHARACTERS.REMOVE";
        internal const string CHANGE_CASE = "EXCEL.CHANGE_CASE.CHANGE";
        internal const string FORMAT_SELECTION = "EXCEL.FORMAT_SELECTION.FORMAT";
        internal const string BORDERS_VERTICAL_HORIZONTAL = "EXCEL.BORDERS_VERTICAL_HORIZONTAL.ADD";
        internal const string SELECT_CELLS = "EXCEL.SELECT_CELLS.SELECT";
        internal const string SHOW_ALL_CELLS = "EXCEL.SHOW_ALL_CELLS.SHOW";
        internal const string DELETE_EMPTY_CELLS = "EXCEL.DELETE_EMPTY_CELLS.DELETE";
        internal const string CLEAN_FORMULAS = "EXCEL.CLEAN_FORMULAS.CLEAN";
        internal const string UNPIVOT_TABLE = "EXCEL.UNPIVOT_TABLE.UNPIVOT";
        /// <summary>
        /// The calendar cell key is recorded as an update rather than a create.
        /// </summary>
        internal const string CALENDAR_CELL_UPDATE = "EXCEL.CALENDAR_CELL.UPDATE";
        internal const string CHANGE_ABSOLUTE_RELATIVE = "EXCEL.CHANGE_ABSOLUTE_RELATIVE.CHANGE";
        /// <summary>
        /// Visible-cell copying is logged under its paste step.
        /// </summary>
        internal const string COPY_PASTE_VISIBLE_CELLS = "EXCEL.COPY_PASTE_VISIBLE_CELLS.PASTE";
    }
}
