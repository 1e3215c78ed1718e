/*
 * Holds string IDs for Excel context menus and their buttons as internal constants, extending
 * ContextMenuConstantsIds. Most of the values equal the literal IDs that ContextMenusCreatorExcel
 * passes to GetControlBase. Menu IDs are PascalCase, and button values carry a CONTEXT_MENU_
 * prefix that the constant names drop. Because these are const, each value is copied into
 * referencing code at compile time.
 */
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus.Properties
{
    internal class ContextMenusConstantsIdsExcel : ContextMenuConstantsIds
    {
        /// <summary>
        /// Cell menu and its calendar button. The button's value keeps the CONTEXT_MENU_ prefix
        /// that its constant name leaves out.
        /// </summary>
        internal const string CONTEXT_MENU_CELL = "ContextMenuCell";
        internal const string BTN_CALENDAR = "CONTEXT_MENU_BTN_CALENDAR";

        /// <summary>
        /// Cell-layout menu ID and its single test button.
        /// </summary>
        internal const string CONTEXT_MENU_CELL_LAYOUT = "ContextMenuCellLayout";
        internal const string FIRST_TEST_BUTTON_1 = "FIRST_TEST_BUTTON_1";

        /// <summary>
        /// Mekko block: the submenu ID, four selection buttons, then refresh and edit, in the same
        /// order the creator attaches them.
        /// </summary>
        internal const string BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU";
        internal const string BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATAS = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATAS";
        internal const string BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS";
        internal const string BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES";
        internal const string BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_LEGEND = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_LEGEND";
        internal const string BTN_REFRESH_MEKKO_CHARTS = "CONTEXT_MENU_BTN_REFRESH_MEKKO_CHARTS";
        internal const string BTN_EDIT_MEKKO_CHART = "CONTEXT_MENU_BTN_EDIT_MEKKO_CHART";

        /// <summary>
        /// Sankey block. These constants list categories before series, while the creator attaches
        /// series first.
        /// </summary>
        internal const string BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_MENU = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_MENU";
        internal const string BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATAS = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATAS";
        internal const string BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS";
        internal const string BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_CATEGORIES = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_CATEGORIES";
        internal const string BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_SERIES = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_SERIES";
        internal const string BTN_REFRESH_SANKEY_CHARTS = "CONTEXT_MENU_BTN_REFRESH_SANKEY_CHARTS";
        internal const string BTN_EDIT_SANKEY_CHART = "CONTEXT_MENU_BTN_EDIT_SANKEY_CHART";

        /// <summary>
        /// Waterfall block. Here categories come before legend, which is the reverse of the order
        /// the creator attaches them.
        /// </summary>
        internal const string BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_MENU = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_MENU";
        internal const string BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATAS = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATAS";
        internal const string BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS";
        internal const string BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_CATEGORIES = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_CATEGORIES";
        internal const string BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_LEGEND = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_LEGEND";
        /// <summary>
        /// The refresh ID is spelled WATERFALLS in both name and value, unlike the singular
        /// WATERFALL in the edit ID.
        /// </summary>
        internal const string BTN_REFRESH_WATERFALLS_CHARTS = "CONTEXT_MENU_BTN_REFRESH_WATERFALLS_CHARTS";
        internal const string BTN_EDIT_WATERFALL_CHART = "CONTEXT_MENU_BTN_EDIT_WATERFALL_CHART";

        /// <summary>
        /// Tornado block, with the same members as the Sankey block.
        /// </summary>
        internal const string BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_MENU = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_MENU";
        internal const string BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATAS = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATAS";
        internal const string BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS";
        internal const string BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES";
        internal const string BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_SERIES = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_SERIES";
        internal const string BTN_REFRESH_TORNADO_CHARTS = "CONTEXT_MENU_BTN_REFRESH_TORNADO_CHARTS";
        internal const string BTN_EDIT_TORNADO_CHART = "CONTEXT_MENU_BTN_EDIT_TORNADO_CHART";

        /// <summary>
        /// The map block has two selection buttons and uses MAP and MAPS where the chart blocks use
        /// CHART and CHARTS.
        /// </summary>
        internal const string BTN_MAP_SELECT_SHAPES_MENU = "CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_MENU";
        internal const string BTN_MAP_SELECT_SHAPES_LEGEND = "CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_LEGEND";
        internal const string BTN_MAP_SELECT_SHAPES_COLOR_LEGEND = "CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_COLOR_LEGEND";
        internal const string BTN_REFRESH_MAPS = "CONTEXT_MENU_BTN_REFRESH_MAPS";
        internal const string BTN_EDIT_MAP = "CONTEXT_MENU_BTN_EDIT_MAP";

        /// <summary>
        /// Row and column menus each have a layout variant, named the same way as the cell pair.
        /// </summary>
        internal const string CONTEXT_MENU_ROW = "ContextMenuRow";
        internal const string CONTEXT_MENU_ROW_LAYOUT = "ContextMenuRowLayout";

        internal const string CONTEXT_MENU_COLUMN = "ContextMenuColumn";
        internal const string CONTEXT_MENU_COLUMN_LAYOUT = "ContextMenuColumnLayout";

        internal const string CONTEXT_MENU_PICTURE = "ContextMenuPicture";

        internal const string CONTEXT_MENU_WORKBOOK_PLY = "ContextMenuWorkbookPly";

        /// <summary>
        /// The value, ContextMenuLabelSection, is spelled differently from the constant name, so
        /// any lookup by value must use the value as written.
        /// </summary>
        internal const string CONTEXT_MENU_LABEL_SELECTION = "ContextMenuLabelSection";

        /// <summary>
        /// A second test button ID, separate from FIRST_TEST_BUTTON_1.
        /// </summary>
        internal const string FIRST_TEST_BUTTON_10 = "FIRST_TEST_BUTTON_10";
    }
}
