/*
 * Defines three Excel context-menu entries for data maps: a menu shown only when the selection is
 * a single shape named "POWER_USER_DATA_MAP" with non-empty alternative text, and two buttons that
 * select the map's color legend or its legend. Each entry is passed through InitializeProperties
 * and supplies delegates for its label, visibility and, for the buttons, its action. Every
 * delegate that touches the workbook runs inside a try block, so any exception is logged and hides
 * the entry or ends the action. The buttons act only when the license is valid.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : PowerUser.Model.CustomUI.Artefacts.ContextMenus.ContextMenusConstants
    {
        /// <summary>
        /// Expression-bodied property, so each read builds a new menu object and passes it through
        /// InitializeProperties again.
        /// </summary>
        protected ContextMenuMenu MapsSelectShapesMenu => InitializeProperties(new ContextMenuMenu
        {
            Id = "CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_MENU",
            GetLabel = () => Translations.SELECT_MAP_SHAPES,
            GetVisible = () =>
            {
                try
                {
                    // The selection is typed dynamic, so ShapeRange and its members are resolved
                    // at run time; a selection that lacks them throws and falls to the catch,
                    // which hides the menu.
                    dynamic selection = ConstantsExcel.Instance.Application.Selection;

                    if (selection == null)
                    {
                        return false;
                    }

                    if (selection.ShapeRange == null)
                    {
                        return false;
                    }

                    // Exactly one shape must be selected; zero or several shapes hide the menu.
                    if (selection.ShapeRange.Count != 1)
                    {
                        return false;
                    }

                    if (selection.ShapeRange.Name != "POWER_USER_DATA_MAP")
                    {
                        return false;
                    }

                    // A shape with the expected name but empty alternative text still hides the
                    // menu.
                    if (selection.ShapeRange.AlternativeText == "")
                    {
                        return false;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                    return false;
                }
            },
            GetImage = () => "SelectionPane.png"
        });

        protected ContextMenuButton MapsSelectShapesColorLegend => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_COLOR_LEGEND",
            // ReSharper disable once PossibleNullReferenceException
            GetLabel = () => Translations.COLOR_LEGEND,
            OnAction = "OnButtonClicked",
            GetVisible = () =>
            {
                try
                {
                    // Visibility follows MapHelper's check directly; a thrown exception is treated
                    // as no color legend.
                    return MapHelper.Instance.HasColorLegend();
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                    return false;
                }
            },
            ExecuteAction = () =>
            {
                try
                {
                    // Selecting the color legend requires a valid license; without one nothing is
                    // selected and only a warning is logged.
                    if (PowerUser.Model.Helpers.LicenseManager.Instance.IsValidLicense)
                    {
                        MapHelper.Instance.SelectColorLegend();
                    }
                    else
                    {
                        LogHelper.Warning("This feature is only available in Premium version");
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
            }
        });

        /// <summary>
        /// Same pattern as the color-legend button, but it checks and selects the plain legend
        /// through HasLegend and SelectLegend.
        /// </summary>
        protected ContextMenuButton MapsSelectShapesLegend => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_MAP_SELECT_SHAPES_LEGEND",
            // ReSharper disable once PossibleNullReferenceException
            GetLabel = () => Translations.LEGEND,
            OnAction = "OnButtonClicked",
            GetVisible = () =>
            {
                try
                {
                    return MapHelper.Instance.HasLegend();
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                    return false;
                }
            },
            ExecuteAction = () =>
            {
                try
                {
                    // The license is checked on each click, not when the button is built.
                    if (PowerUser.Model.Helpers.LicenseManager.Instance.IsValidLicense)
                    {
                        MapHelper.Instance.SelectLegend();
                    }
                    else
                    {
                        LogHelper.Warning("This feature is only available in Premium version");
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
            }
        });
    }
}
