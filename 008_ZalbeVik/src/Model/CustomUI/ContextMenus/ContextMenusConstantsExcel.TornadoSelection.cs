/*
 * Builds the context-menu entries for a tornado chart shape: a submenu that shows only while that
 * chart's shape is the sole selection, plus three buttons that select the chart's data, data
 * labels or categories through the tornado manager. Every getter builds a new control on each read
 * and returns it through InitializeProperties. Each button does its work only under a valid
 * license. Exceptions in visibility checks and button actions are logged, not rethrown.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using ZalbeVik.Model.Tornado;
using PowerUser.Model.Helpers;
using System.Windows;
using ZalbeVik.Model.Helpers;
using ContextMenuMenu = PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls.ContextMenuMenu;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Constants
        #region Table
        protected ContextMenuMenu TornadosSelectChartShapesMenu
        {
            get
            {
                // The Id must stay unique among context-menu controls, and the label is read
                // through a delegate at display time rather than fixed here.
                var result = new ContextMenuMenu
                {
                    Id = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_MENU",
                    GetLabel = () => Translations.SELECT_TORNADO_SHAPES,
                    GetVisible = () =>
                    {
                        try
                        {
                            var selection = ConstantsExcel.Instance.Application.Selection;
                            // The checks short-circuit left to right, so null tests guard the
                            // member reads after them; for example, two selected shapes give a
                            // Count of 2 and hide the menu before the name is compared. An empty
                            // alternative text also hides it, even when the name matches.
                            if (selection == null ||
                                selection.ShapeRange == null ||
                                selection.ShapeRange.Count != 1 ||
                                selection.ShapeRange.Name != TornadoManagerExcel.Instance.ChartShapeName ||
                                selection.ShapeRange.AlternativeText == "")
                            {
                                return false;
                            }

                            return true;
                        }
                        catch (Exception exception)
                        {
                            // Any failure while reading the selection, such as a selection type
                            // without these members, hides the menu instead of breaking the
                            // context menu.
                            LogHelper.Error(exception);
                            return false;
                        }
                    },
                    GetImage = () => "SelectionPane.png"
                };
                // Each control is returned through InitializeProperties, so every entry is
                // finished the same way before use.
                return InitializeProperties(result);
            }
        }
        protected ContextMenuButton TornadosSelectChartShapesDatas
        {
            get
            {
                // OnAction names the shared click callback, while ExecuteAction holds this
                // button's own work.
                var result = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATAS",
                    GetLabel = () => Translations.DATA,
                    OnAction = "OnButtonClicked",
                    ExecuteAction = () =>
                    {
                        try
                        {
                            // Without a valid license, the click only logs a warning and leaves
                            // the selection unchanged.
                            if (LicenseManager.Instance.IsValidLicense)
                                TornadoManagerExcel.Instance.SelectData();
                            else
                                LogHelper.Warning("This feature is only available in Premium version");
                        }
                        catch (Exception exception)
                        {
                            // The error is logged and swallowed, so a failed selection never
                            // reaches the host application as an exception.
                            LogHelper.Error(exception);
                        }
                    }
                };
                return InitializeProperties(result);
            }
        }
        /// <summary>
        /// This button follows the same license-gated, error-logging pattern as the data button,
        /// and only the manager call differs.
        /// </summary>
        protected ContextMenuButton TornadosSelectChartShapesDataLabels
        {
            get
            {
                var result = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_DATA_LABELS",
                    GetLabel = () => Translations.DATA_LABELS,
                    OnAction = "OnButtonClicked",
                    ExecuteAction = () =>
                    {
                        try
                        {
                            if (LicenseManager.Instance.IsValidLicense)
                                TornadoManagerExcel.Instance.SelectDataLabels();
                            else
                                LogHelper.Warning("This feature is only available in Premium version");
                        }
                        catch (Exception exception)
                        {
                            LogHelper.Error(exception);
                        }
                    }
                };
                return InitializeProperties(result);
            }
        }
        /// <summary>
        /// This button has the same structure again, but it calls the manager's category selection.
        /// </summary>
        protected ContextMenuButton TornadosSelectChartShapesCategories
        {
            get
            {
                var result = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_TORNADO_CHARTS_SELECT_CHART_SHAPES_CATEGORIES",
                    GetLabel = () => Translations.CATEGORIES,
                    OnAction = "OnButtonClicked",
                    ExecuteAction = () =>
                    {
                        try
                        {
                            // This is the only place this button differs from its siblings, so
                            // adding another selection target means copying this block with a new
                            // Id, label and manager call.
                            if (LicenseManager.Instance.IsValidLicense)
                                TornadoManagerExcel.Instance.SelectCategories();
                            else
                                LogHelper.Warning("This feature is only available in Premium version");
                        }
                        catch (Exception exception)
                        {
                            LogHelper.Error(exception);
                        }
                    }
                };
                return InitializeProperties(result);
            }
        }
        #endregion
        #endregion
    }
}
