/*
 * Builds two Excel context-menu buttons for Sankey charts: one selects chart series and one
 * refreshes charts, and both hand the work to the SankeyManagerExcel singleton. Each action runs
 * only with a valid license and otherwise logs a warning. Any exception is caught and logged. The
 * refresh button also sets its own visibility from the current selection.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using ZalbeVik.Model.Sankey;
using ZalbeVik.Model.Helpers;
using PowerUser.Model.Helpers;
using LogHelper = PuCommon.Model.Helpers.LogHelper;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : PowerUser.Model.CustomUI.Artefacts.ContextMenus.ContextMenusConstants
    {
        /// <summary>
        /// This property is expression-bodied, so every read builds and initializes a new button
        /// object.
        /// </summary>
        protected ContextMenuButton SankeysSelectChartShapesSeries => 
        InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_SANKEY_CHARTS_SELECT_CHART_SHAPES_SERIES",
            GetLabel = () => Translations.SERIES,
            OnAction = nameof(OnButtonClicked),
            ExecuteAction = () =>
            {
                try
                {
                    // Without a valid license, series selection is skipped and only a warning is
                    // logged.
                    if (LicenseManager.Instance.IsValidLicense)
                        SankeyManagerExcel.Instance.SelectSeries();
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
        /// This one is also rebuilt on each read, and unlike the series button it supplies
        /// visibility and an image.
        /// </summary>
        protected ContextMenuButton RefreshSankeys => 
        InitializeProperties(new ContextMenuButton
        {
            Id = "CONTEXT_MENU_BTN_REFRESH_SANKEY_CHARTS",
            GetLabel = () => Translations.REFRESH_SANKEYS,
            GetVisible = () =>
            {
                try
                {
                    var selection = ConstantsExcel.Instance.Application.Selection;
                    // The order of the checks matters because && short-circuits: null checks come
                    // before ShapeRange is used, and Name is compared only after Count confirms
                    // exactly one shape.
                    return selection != null && selection.ShapeRange != null && selection.ShapeRange.Count == 1 && selection.ShapeRange.Name == SankeyManagerExcel.Instance.ChartShapeName && selection.ShapeRange.AlternativeText != "" && SankeyManagerExcel.Instance.HasCharts();
                }
                catch (Exception ex)
                {
                    // Any exception while reading the selection hides the button instead of
                    // propagating.
                    LogHelper.Error(ex);
                    return false;
                }
            },
            GetImage = () => "Refresh.png",
            OnAction = nameof(OnButtonClicked),
            ExecuteAction = () =>
            {
                try
                {
                    // This uses the same license gate as the series button, so refresh is skipped
                    // when the license is invalid.
                    if (LicenseManager.Instance.IsValidLicense)
                        SankeyManagerExcel.Instance.RefreshCharts();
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
