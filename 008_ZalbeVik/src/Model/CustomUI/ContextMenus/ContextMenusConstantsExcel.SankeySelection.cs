/*
 * Builds the right-click submenu for picking parts of a Sankey chart in Excel, plus three buttons
 * that select its data, data labels or categories. The submenu checks the current selection each
 * time its visibility is asked for, and the buttons pass their work to SankeyManagerExcel only
 * when LicenseManager reports a valid license. Each property is expression-bodied, so every read
 * builds a new control object and passes it to InitializeProperties. Exceptions are logged and
 * never rethrown.
 */
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Sankey;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        /// <summary>
        /// Top-level submenu; its visibility callback is what decides whether the three level-two
        /// buttons below can be reached from the context menu.
        /// </summary>
        protected ContextMenuMenu SankeysSelectChartShapesMenu =>
            InitializeProperties(new ContextMenuMenu
            {
                Id = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_MENU",
                GetLabel = () => Translations.SELECT_SANKEY_SHAPES,
                GetVisible = () =>
                {
                    // Any exception while reading the Excel selection hides the menu, through the
                    // catch below, rather than surfacing from the visibility callback.
                    try
                    {
                        var selection = ConstantsExcel.Instance.Application.Selection;
                        // Shown only for exactly one shape whose name equals the manager's chart
                        // shape name and whose alternative text is not empty; for example, two
                        // selected shapes (Count 2) or a matching shape with blank alt text both
                        // hide the menu.
                        if (selection == null ||
                            selection.ShapeRange == null ||
                            selection.ShapeRange.Count != 1 ||
                            selection.ShapeRange.Name != SankeyManagerExcel.Instance.ChartShapeName ||
                            selection.ShapeRange.AlternativeText == "")
                        {
                            return false;
                        }

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        LogHelper.Error(ex);
                        return false;
                    }
                },
                GetImage = () => "SelectionPane.png"
            });


        // LEVEL 2
        protected ContextMenuButton SankeysSelectChartShapesDatas =>
            InitializeProperties(new ContextMenuButton
            {
                Id = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATAS",
                GetLabel = () => Translations.DATA,
                OnAction = "OnButtonClicked",
                ExecuteAction = () =>
                {
                    try
                    {
                        // Licence gate: without a valid license the action only writes a warning
                        // to the log and the selection stays unchanged.
                        if (LicenseManager.Instance.IsValidLicense)
                        {
                            // Selecting the chart's data shapes is left entirely to the Sankey
                            // manager.
                            SankeyManagerExcel.Instance.SelectData();
                        }
                        else
                        {
                            LogHelper.Warning("This feature is only available in Premium version");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Logged and swallowed, so a failure in the selection call does not escape
                        // the button handler.
                        LogHelper.Error(ex);
                    }
                }
            });

        /// <summary>
        /// Same license gate and error handling as the data button, but it selects the chart's data
        /// label shapes.
        /// </summary>
        protected ContextMenuButton SankeysSelectChartShapesDataLabels =>
            InitializeProperties(new ContextMenuButton
            {
                Id = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS",
                GetLabel = () => Translations.DATA_LABELS,
                OnAction = "OnButtonClicked",
                ExecuteAction = () =>
                {
                    try
                    {
                        if (LicenseManager.Instance.IsValidLicense)
                        {
                            SankeyManagerExcel.Instance.SelectDataLabels();
                        }
                        else
                        {
                            LogHelper.Warning("This feature is only available in Premium version");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LogHelper.Error(ex);
                    }
                }
            });

        /// <summary>
        /// Same pattern again, ending in the manager's category selection.
        /// </summary>
        protected ContextMenuButton SankeysSelectChartShapesCategories =>
            InitializeProperties(new ContextMenuButton
            {
                Id = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_CATEGORIES",
                GetLabel = () => Translations.CATEGORIES,
                OnAction = "OnButtonClicked",
                ExecuteAction = () =>
                {
                    try
                    {
                        if (LicenseManager.Instance.IsValidLicense)
                        {
                            SankeyManagerExcel.Instance.SelectCategories();
                        }
                        else
                        {
                            LogHelper.Warning("This feature is only available in Premium version");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Errors here are only logged, the same as the other two buttons.
                        LogHelper.Error(ex);
                    }
                }
            });
    }
}
