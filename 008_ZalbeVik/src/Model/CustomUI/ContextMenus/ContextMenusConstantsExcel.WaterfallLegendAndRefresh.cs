/*
 * Defines two Excel context-menu buttons for waterfall charts: one selects the chart legend and
 * one refreshes the charts. Each property getter builds a ContextMenuButton and passes it through
 * InitializeProperties before returning it. In both buttons, OnAction names the OnButtonClicked
 * handler. Both ExecuteAction callbacks act only when LicenseManager reports a valid license;
 * otherwise they log a warning. Any exception they raise is logged, not rethrown. The refresh
 * button also decides its own visibility from the current Excel selection.
 */
namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    using System;
    using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
    using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
    using PowerUser.Model.Helpers;
    using ZalbeVik.Model.Helpers;
    using ZalbeVik.Model.Waterfall;
    using PuCommon.Model.Helpers;
    using PuCommon.Properties;

    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        /// <summary>
        /// The getter creates a new button on every access, so nothing is cached between reads.
        /// </summary>
        protected ContextMenuButton WaterfallsSelectChartShapesLegend
        {
            get
            {
                var contextMenu = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_WATERFALL_CHARTS_SELECT_CHART_SHAPES_LEGEND",
                    GetLabel = () => Translations.LEGEND,
                    OnAction = nameof(OnButtonClicked),
                    ExecuteAction = () =>
                    {
                        // A failure in the license check or in SelectLegend is logged here and
                        // does not leave the menu callback.
                        try
                        {
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                WaterfallManagerExcel.Instance.SelectLegend();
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
                };
                return InitializeProperties(contextMenu);
            }
        }

        protected ContextMenuButton RefreshWaterfalls
        {
            get
            {
                var contextMenu = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_REFRESH_WATERFALLS_CHARTS",
                    GetLabel = () => Translations.REFRESH_WATERFALLS,
                    GetVisible = () =>
                    {
                        try
                        {
                            // The selection is read late-bound because its type depends on what
                            // the user selected. If a member such as ShapeRange cannot be read,
                            // the catch below logs the error and the button stays hidden.
                            dynamic currentSelection = ConstantsExcel.Instance.Application.Selection;
                            if (currentSelection != null)
                            {
                                if (currentSelection.ShapeRange != null)
                                {
                                    // The button shows only when exactly one shape is selected,
                                    // its name equals ChartShapeName, and its alternative text is
                                    // not empty. For example, selecting two shapes gives Count 2
                                    // and hides it.
                                    if (currentSelection.ShapeRange.Count != 1)
                                    {
                                        return false;
                                    }

                                    if (currentSelection.ShapeRange.Name != WaterfallManagerExcel.Instance.ChartShapeName)
                                    {
                                        return false;
                                    }

                                    if (currentSelection.ShapeRange.AlternativeText == "")
                                    {
                                        return false;
                                    }

                                    // Once the shape checks pass, visibility rests on whether the
                                    // manager reports any charts.
                                    return WaterfallManagerExcel.Instance.HasCharts();
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            LogHelper.Error(ex);
                        }

                        // This is reached when the selection is null, has a null ShapeRange, or an
                        // exception occurred, and it hides the button.
                        return false;
                    },
                    GetImage = () => "Refresh.png",
                    OnAction = nameof(OnButtonClicked),
                    ExecuteAction = () =>
                    {
                        try
                        {
                            // This uses the same license check as the legend button: without a
                            // valid license, only a warning is logged.
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                WaterfallManagerExcel.Instance.RefreshCharts();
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
                };
                // The button is returned through InitializeProperties after all its callbacks are
                // set.
                return InitializeProperties(contextMenu);
            }
        }
    }
}
