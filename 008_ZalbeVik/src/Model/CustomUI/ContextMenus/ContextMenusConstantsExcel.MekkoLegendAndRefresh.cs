/*
 * Builds two Excel context-menu buttons for Mekko charts: one selects the chart legend and one
 * refreshes the charts. The refresh button appears only when the selection is exactly one shape
 * with the chart shape name and non-empty alternative text, and charts exist. Both actions run
 * only with a valid license and log any exception instead of rethrowing it.
 */
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Mekko;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using System;
using PowerUser.Model.Helpers;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        /// <summary>
        /// Each read of this property builds a new button and passes it through
        /// InitializeProperties.
        /// </summary>
        protected ContextMenuButton MekkosSelectChartShapesLegend => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_MEKKO_CHARTS_SELECT_CHART_SHAPES_LEGEND",
            GetLabel = () => Translations.LEGEND,
            OnAction = ("OnButtonClicked"),
            ExecuteAction = () =>
            {
                try
                {
                    // Without a valid license, only a warning is logged and the legend is not
                    // selected.
                    if (LicenseManager.Instance.IsValidLicense)
                        MekkoManagerExcel.Instance.SelectLegend();
                    else
                        LogHelper.Warning("This feature is only available in Premium version");
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so a failed click does not propagate.
                    LogHelper.Error(ex);
                }
            }
        });

        protected ContextMenuButton RefreshMekkos => InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_REFRESH_MEKKO_CHARTS",
            GetLabel = () => Translations.REFRESH_MEKKOS,
            GetVisible = () =>
            {
                try
                {
                    // Selection is dynamic, so members resolve at runtime; if the selected object
                    // has no ShapeRange member, the binder throws and the catch hides the button.
                    dynamic sel = ConstantsExcel.Instance.Application.Selection;

                    if (sel == null)
                        return false;

                    if (sel.ShapeRange == null)
                        return false;

                    // For example, selecting two shapes gives Count 2, and the button is hidden.
                    if (sel.ShapeRange.Count != 1)
                        return false;

                    if (sel.ShapeRange.Name != MekkoManagerExcel.Instance.ChartShapeName)
                        return false;

                    if (sel.ShapeRange.AlternativeText == "")
                        return false;

                    // Reached only when every earlier check passes.
                    return MekkoManagerExcel.Instance.HasCharts();
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    // Any error during the checks hides the button.
                    return false;
                }
            },
            GetImage  = () => "Refresh.png",
            OnAction = "OnButtonClicked",
            ExecuteAction = () =>
            {
                try
                {
                    // The same license gate as the legend button.
                    if (LicenseManager.Instance.IsValidLicense)
                        MekkoManagerExcel.Instance.RefreshCharts();
                    else
                        LogHelper.Warning("This feature is only available in Premium version");
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        });
    }
}
