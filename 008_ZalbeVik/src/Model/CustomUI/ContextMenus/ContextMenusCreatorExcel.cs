/*
 * Builds the Excel context-menu tree. GetArtefact creates a root contextMenus container and
 * attaches four menus to it, in this order: cells, shapes, object groups and freeform shapes. Each
 * builder asks the inherited GetControlBase for a control by string ID, and the type argument
 * picks the control class: ContextMenusObject for the root, ContextMenuObject for a menu and
 * ContextMenuMenu for a submenu. Children are nested with AddChildren. The object-groups menu
 * repeats one pattern for each chart kind: a submenu of selection buttons, then a refresh button
 * and an edit button.
 */
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.CustomUI.Interfaces;
using System.Collections.Generic;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal class ContextMenusCreatorExcel : ContextMenusCreator, IArtefact
    {
        /// <summary>
        /// The order of the AddChildren calls sets the order of the menus under the root. The
        /// artefact argument is not read in this method.
        /// </summary>
        public IControlContainer GetArtefact(PuArtefact artefact)
        {
            var controlBase = GetControlBase<ContextMenusObject>("contextMenus");

            controlBase.AddChildren(CreateContextMenusCell());
            controlBase.AddChildren(CreateContextMenusShape());
            controlBase.AddChildren(CreateContextMenusObjectsGroup());
            controlBase.AddChildren(CreateContextMenusFreeForm());

            return controlBase;
        }

        /// <summary>
        /// The cell menu holds a single calendar button, keyed by the same string as BTN_CALENDAR
        /// in ContextMenusConstantsIdsExcel.
        /// </summary>
        private IControlContainer CreateContextMenusCell()
        {
            var contextMenus = GetControlBase<ContextMenuObject>("ContextMenuCell");
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_CALENDAR"));
            return contextMenus;
        }

        private IControlContainer CreateContextMenusCellLayout()
        {
            var contextMenus = GetControlBase<ContextMenuObject>("ContextMenuCellLayout");
            contextMenus.AddChildren(GetControlBase("FIRST_TEST_BUTTON_1"));
            return contextMenus;
        }

        /// <summary>
        /// CreateGalleryIconStyle supplies all of the shape menu's contents and receives the menu
        /// to fill.
        /// </summary>
        private IControlContainer CreateContextMenusShape()
        {
            var contextMenus = GetControlBase<ContextMenuObject>("ContextMenuShape");
            CreateGalleryIconStyle(contextMenus);
            return contextMenus;
        }

        /// <summary>
        /// Five blocks follow: Mekko, Sankey, Waterfall, Tornado and map. Each submenu is wrapped
        /// in a one-element list, so the list form of AddChildren attaches it, while single buttons
        /// are attached directly.
        /// </summary>
        private IControlContainer CreateContextMenusObjectsGroup()
        {
            var contextMenus = GetControlBase<ContextMenuObject>("ContextMenuObjectsGroup");

                    var groups = new List<ControlBase>();
                    // Mekko submenu selectors, in order: data, data labels, categories, legend.
                    var selectChartShapesMenu = GetControlBase<ContextMenuMenu>("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU"); groups.Add(selectChartShapesMenu);
                        selectChartShapesMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATAS"));
                        selectChartShapesMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS"));
                        selectChartShapesMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES"));
                        selectChartShapesMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_LEGEND"));
            contextMenus.AddChildren(groups);
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_REFRESH_MEKKO_CHARTS"));
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_EDIT_MEKKO_CHART"));

                    var groups2 = new List<ControlBase>();
                    // The Sankey submenu has series in place of legend, placed before categories.
                    var selectChartMenu = GetControlBase<ContextMenuMenu>("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_MENU"); groups2.Add(selectChartMenu);
                        selectChartMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATAS"));
                        selectChartMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS"));
                        selectChartMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_SERIES"));
                        selectChartMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_CATEGORIES"));
            contextMenus.AddChildren(groups2);
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_REFRESH_SANKEY_CHARTS"));
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_EDIT_SANKEY_CHART"));

                    var groups3 = new List<ControlBase>();
                    // The Waterfall submenu puts legend before categories, the reverse of the
                    // Mekko order.
                    var selectChartMenu2 = GetControlBase<ContextMenuMenu>("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_MENU"); groups3.Add(selectChartMenu2);
                        selectChartMenu2.AddChildren(GetControlBase("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATAS"));
                        selectChartMenu2.AddChildren(GetControlBase("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS"));
                        selectChartMenu2.AddChildren(GetControlBase("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_LEGEND"));
                        selectChartMenu2.AddChildren(GetControlBase("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_CATEGORIES"));
            contextMenus.AddChildren(groups3);
            // This ID uses the plural WATERFALLS, as does the value of
            // BTN_REFRESH_WATERFALLS_CHARTS, so editing only one of them makes them differ.
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_REFRESH_WATERFALLS_CHARTS"));
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_EDIT_WATERFALL_CHART"));

                    var groups4 = new List<ControlBase>();
                    // The Tornado submenu follows the Sankey layout: data, data labels, series,
                    // categories.
                    var selectChartMenu3 = GetControlBase<ContextMenuMenu>("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_MENU"); groups4.Add(selectChartMenu3);
                        selectChartMenu3.AddChildren(GetControlBase("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATAS"));
                        selectChartMenu3.AddChildren(GetControlBase("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS"));
                        selectChartMenu3.AddChildren(GetControlBase("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_SERIES"));
                        selectChartMenu3.AddChildren(GetControlBase("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES"));
            contextMenus.AddChildren(groups4);
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_REFRESH_TORNADO_CHARTS"));
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_EDIT_TORNADO_CHART"));

                    var groups6 = new List<ControlBase>();
                    // The map submenu selects only the legend and the color legend.
                    var selectMapMenu = GetControlBase<ContextMenuMenu>("CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_MENU"); groups6.Add(selectMapMenu);
                        selectMapMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_LEGEND"));
                        selectMapMenu.AddChildren(GetControlBase("CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_COLOR_LEGEND"));
            contextMenus.AddChildren(groups6);
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_REFRESH_MAPS"));
            contextMenus.AddChildren(GetControlBase("CONTEXT_MENU_BTN_EDIT_MAP"));
            // This is called after the map entries, so anything it appends to this menu comes
            // last.
            CreateContextMenuGroupIconsStyle(contextMenus);

            return contextMenus;
        }

        private IControlContainer CreateContextMenusFreeForm()
        {
            var contextMenus = GetControlBase<ContextMenuObject>("ContextMenuShapeFreeform");
            // CreateContextMenuFreeFormIconsStyle supplies all of the freeform menu's contents.
            CreateContextMenuFreeFormIconsStyle(contextMenus);
            return contextMenus;
        }
    }
}
