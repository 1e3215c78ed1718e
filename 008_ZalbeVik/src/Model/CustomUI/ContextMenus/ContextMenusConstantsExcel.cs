/*
 * Defines Excel's right-click menus by filling per-menu collections and appending them to the
 * inherited Dicts list. InitializeDicts builds four of them, for cells, shapes, object groups and
 * freeforms, and appends each one in that order. In each collection the first key is the menu
 * itself, followed by its controls. Every menu and button here is an expression-bodied property,
 * so each read builds a new object and passes it through InitializeProperties; a collection keeps
 * the instance made when it was added. The calendar button reads the current Excel selection and
 * hands any cell range to ContextualRangesManager.
 */
using System;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using ZalbeVik.Model.Enums;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Managers;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        /// <summary>
        /// Each collection is filled before it is appended, so Dicts only ever receives populated
        /// collections, in the order cells, shape, objects group, freeform.
        /// </summary>
        protected override void InitializeDicts()
        {
            InitializeContextMenusCells();
            Dicts.Add(_dictContextMenusCells);
           
            InitializeContextMenusShape();
            Dicts.Add(_dictContextMenusShape);

            InitializeContextMenusObjectsGroup();
            Dicts.Add(_dictContextMenusObjectsGroup);

            InitializeContextMenusFreeForm();
            Dicts.Add(_dictContextMenusFreeForm);
        }

        #region ContextMenus
        #region Cells
        private void InitializeContextMenusCells()
        {
            // The key equals the Id set inside ContextMenusCell. Reading the property here creates
            // the instance that the collection keeps.
            _dictContextMenusCells.Add("ContextMenuCell", ContextMenusCell);
            _dictContextMenusCells.Add("CONTEXT_MENU_BTN_CALENDAR", Calendar);
           
        }

        /// <summary>
        /// Fills the cell-layout collection with the built-in layout menu and one test button, both
        /// keyed by their own Id.
        /// </summary>
        private void InitializeContextMenusCellsLayout()
        {
            _dictContextMenusCellsLayout.Add("ContextMenuCellLayout", ContextMenusCellLayout);
            _dictContextMenusCellsLayout.Add("FIRST_TEST_BUTTON_1", FirstTestButton1);
        }
        #endregion

        #region Shape
        /// <summary>
        /// The menu entry is added before the icon-style helper runs, so icon-style entries come
        /// after it in the collection.
        /// </summary>
        private void InitializeContextMenusShape()
        {
            _dictContextMenusShape.Add("ContextMenuShape", ContextMenusShape);
            InitializeIconsStyleContextMenuShape(_dictContextMenusShape);
        }

        /// <summary>
        /// Follows the same order as the shape menu: the built-in freeform menu first, then its
        /// icon-style entries.
        /// </summary>
        private void InitializeContextMenusFreeForm()
        {
            _dictContextMenusFreeForm.Add("ContextMenuShapeFreeform", ContextMenuFreeForm);
            InitializeIconsStyleContextMenuFreeForm(_dictContextMenusFreeForm);
        }
        #endregion

        #region ObjectsGroup
        /// <summary>
        /// Collects the controls shown when the built-in objects-group menu is opened.
        /// </summary>
        private void InitializeContextMenusObjectsGroup()
        {
            _dictContextMenusObjectsGroup.Add("ContextMenuObjectsGroup", ContextMenusObjectsGroup);
            // Each chart family (Mekko, Sankey, waterfall, tornado) gets a select-shapes menu,
            // buttons that select one part of the chart, a refresh button and an edit button, all
            // keyed by string ids.
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_MENU", MekkosSelectChartShapesMenu);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATAS", MekkosSelectChartShapesDatas);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS", MekkosSelectChartShapesDataLabels);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES", MekkosSelectChartShapesCategories);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_LEGEND", MekkosSelectChartShapesLegend);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_REFRESH_MEKKO_CHARTS", RefreshMekkos);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_EDIT_MEKKO_CHART", EditMekkoChart);


            // Sankey and tornado charts have a series selector where Mekko and waterfall charts
            // have a legend selector.
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_MENU", SankeysSelectChartShapesMenu);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATAS", SankeysSelectChartShapesDatas);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS", SankeysSelectChartShapesDataLabels);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_SERIES", SankeysSelectChartShapesSeries);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_CATEGORIES", SankeysSelectChartShapesCategories);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_REFRESH_SANKEY_CHARTS", RefreshSankeys);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_EDIT_SANKEY_CHART", EditSankeyChart);


            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_MENU", WaterfallsSelectChartShapesMenu);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATAS", WaterfallsSelectChartShapesDatas);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS", WaterfallsSelectChartShapesDataLabels);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_CATEGORIES", WaterfallsSelectChartShapesCategories);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_LEGEND", WaterfallsSelectChartShapesLegend);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_REFRESH_WATERFALLS_CHARTS", RefreshWaterfalls);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_EDIT_WATERFALL_CHART", EditWaterfallChart);


            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_MENU", TornadosSelectChartShapesMenu);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATAS", TornadosSelectChartShapesDatas);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS", TornadosSelectChartShapesDataLabels);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_SERIES", TornadosSelectChartShapesSeries);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES", TornadosSelectChartShapesCategories);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_REFRESH_TORNADO_CHARTS", RefreshTornados);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_EDIT_TORNADO_CHART", EditTornadoChart);

            // Maps use a smaller set of controls: only legend and colour-legend selection, refresh
            // and edit.
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_MENU", MapsSelectShapesMenu);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_LEGEND", MapsSelectShapesLegend);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_COLOR_LEGEND", MapsSelectShapesColorLegend);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_REFRESH_MAPS", RefreshMaps);
            _dictContextMenusObjectsGroup.Add("CONTEXT_MENU_BTN_EDIT_MAP", EditMap);
            // Icon-style entries go in last, after every chart and map control.
            InitializeIconsStyleContextMenuGroup(_dictContextMenusObjectsGroup);
        }
        #endregion
        #endregion


        #region Cells
        /// <summary>
        /// IsIdMso marks the Id as the name of a built-in Office menu to extend, rather than a new
        /// menu.
        /// </summary>
        protected ContextMenuObject ContextMenusCell => InitializeProperties(new ContextMenuObject()
        {
            Id = "ContextMenuCell",
            IsIdMso = true
        });
        /// <summary>
        /// OnAction names OnButtonClicked as the callback, and the work the button runs is held in
        /// ExecuteAction.
        /// </summary>
        protected ContextMenuButton Calendar => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_CALENDAR",
            GetLabel = () => PuCommon.Properties.Translations.INSERT_DATE_FROM_CALENDAR,
            OnAction = nameof(OnButtonClicked),
            ExecuteAction = () =>
            {
                try
                {
                    // The selection can be a shape or a chart instead of cells. The as-cast then
                    // yields null, and the click does nothing.
                    var range = ConstantsExcel.Instance.Application.Selection as Range;
                    if (range != null)
                    {
                        // The selected range goes to ContextualRangesManager with the
                        // CalendarContextMenu type, so the manager can tell that this calendar
                        // menu started the request.
                        ContextualRangesManager.ShowContextualRanges(range, ContextualRangeType.CalendarContextMenu);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure from reading the selection or from the manager is passed to the
                    // Error extension instead of escaping the click callback.
                    ex.Error();
                }
            },
            GetImage = () => "Calendar.png"
        });


        /// <summary>
        /// This uses the same built-in-menu pattern as ContextMenusCell, keyed by
        /// ContextMenuCellLayout.
        /// </summary>
        protected ContextMenuObject ContextMenusCellLayout => InitializeProperties(new ContextMenuObject()
        {
            Id = "ContextMenuCellLayout",
            IsIdMso = true
        });
        /// <summary>
        /// Only the Id and label are set here, with no OnAction, ExecuteAction or image.
        /// </summary>
        protected ContextMenuButton FirstTestButton1 => InitializeProperties(new ContextMenuButton
        {
            Id = "FIRST_TEST_BUTTON_1",
            GetLabel = () => PuCommon.Properties.Translations.RIGHT_CLICK_ON_A_CELL_LAYOUT
        });
        #endregion
        /// <summary>
        /// Being a built-in menu, the shape menu's icon-style entries are attached to it in
        /// InitializeContextMenusShape.
        /// </summary>
        protected ContextMenuObject ContextMenusShape => InitializeProperties(new ContextMenuObject()
        {
            Id = "ContextMenuShape",
            IsIdMso = true
        });



        /// <summary>
        /// Supplies the shape icon-style gallery by passing its id and
        /// ContextualShapesManager.Instance.HasShapeIcon to GetUpdateIconStyle. Because the
        /// property is expression-bodied, each read calls GetUpdateIconStyle again.
        /// </summary>
        protected override ContextMenuGallery ShapeUpdateIconStyle => GetUpdateIconStyle("CONTEXT_MENU_SHAPE_UPDATE_ICON_STYLE", ContextualShapesManager.Instance.HasShapeIcon);
        /// <summary>
        /// This is the first entry of the objects-group collection, and all the chart and map
        /// controls are registered under it.
        /// </summary>
        protected ContextMenuObject ContextMenusObjectsGroup => InitializeProperties(new ContextMenuObject()
        {
            Id = "ContextMenuObjectsGroup",
            IsIdMso = true
        });

    }
}
