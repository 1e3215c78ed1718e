/*
 * Defines the Excel context-menu entries for selecting parts of a waterfall chart: one parent menu
 * and three buttons. The menu is shown only when the current selection is a single shape that the
 * waterfall manager recognises as its chart. Each button asks the shared WaterfallManagerExcel
 * instance to select the chart's data, data labels or categories, but only while the license is
 * valid. Errors are logged and never propagated to the host. Each property builds a fresh object
 * through InitializeProperties every time it is read.
 */
using System;
using System.Windows.Forms;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Waterfall;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        /// <summary>
        /// Visibility is decided by a chain of checks: a selection exists, it has a shape range,
        /// the range holds exactly one shape, that shape has the chart name, and it has a non-empty
        /// alternative text.
        /// </summary>
        protected ContextMenuMenu WaterfallsSelectChartShapesMenu => InitializeProperties(new ContextMenuMenu
        {
            Id = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_MENU",
            GetLabel = () => Translations.SELECT_WATERFALL_SHAPES,
            GetVisible = delegate
            {
                // Any exception raised while reading the selection is logged and hides the menu
                // instead of reaching the host.
                try
                {
                    var sel = ConstantsExcel.Instance.Application.Selection;
                    if (sel == null)
                    {
                        return false;
                    }

                    if (sel.ShapeRange == null)
                    {
                        return false;
                    }

                    // Selecting two shapes gives a count of 2 and hides the menu, so the name
                    // check below only ever compares one shape.
                    if (sel.ShapeRange.Count != 1)
                    {
                        return false;
                    }

                    // This is an exact, case-sensitive ordinal comparison, so a renamed chart
                    // shape hides the menu.
                    if (sel.ShapeRange.Name != WaterfallManagerExcel.Instance.ChartShapeName)
                    {
                        return false;
                    }

                    // Check if it is defined has Waterfall
                    return sel.ShapeRange.AlternativeText != "";
                }
                catch (Exception ex)
                {
                    // Returning false here means a failing check hides the menu rather than
                    // showing it.
                    LogHelper.Error(ex);
                    return false;
                }
            },
            GetImage = () => "SelectionPane.png"
        });

        /// <summary>
        /// Tells the waterfall manager to select the chart's data shapes.
        /// </summary>
        protected ContextMenuButton WaterfallsSelectChartShapesDatas => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATAS",
            GetLabel = () => Translations.DATA,
            OnAction = "OnButtonClicked",
            ExecuteAction = delegate
            {
                try
                {
                    // Without a valid license the click only writes a warning, and the selection
                    // is left unchanged.
                    if (LicenseManager.Instance.IsValidLicense)
                    {
                        WaterfallManagerExcel.Instance.SelectData();
                    }
                    else
                    {
                        LogHelper.Warning("This feature is only available in Premium version");
                    }
                }
                catch (Exception ex)
                {
                    // The exception is swallowed after logging, so a failed selection leaves the
                    // menu usable.
                    LogHelper.Error(ex);
                }
            }
        });
        /// <summary>
        /// Follows the same license and error handling as the data button, but selects the data
        /// labels.
        /// </summary>
        protected ContextMenuButton WaterfallsSelectChartShapesDataLabels => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS",
            GetLabel = () => Translations.DATA_LABELS,
            OnAction = "OnButtonClicked",
            ExecuteAction = delegate
            {
                try
                {
                    if (LicenseManager.Instance.IsValidLicense)
                    {
                        WaterfallManagerExcel.Instance.SelectDataLabels();
                    }
                    else
                    {
                        LogHelper.Warning("This feature is only available in Premium version");
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        });
        /// <summary>
        /// Follows the same license and error handling as the data button, but selects the
        /// categories.
        /// </summary>
        protected ContextMenuButton WaterfallsSelectChartShapesCategories => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_CATEGORIES",
            GetLabel = () => Translations.CATEGORIES,
            OnAction = "OnButtonClicked",
            ExecuteAction = delegate
            {
                try
                {
                    if (LicenseManager.Instance.IsValidLicense)
                    {
                        WaterfallManagerExcel.Instance.SelectCategories();
                    }
                    else
                    {
                        LogHelper.Warning("This feature is only available in Premium version");
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        });
    }
}
