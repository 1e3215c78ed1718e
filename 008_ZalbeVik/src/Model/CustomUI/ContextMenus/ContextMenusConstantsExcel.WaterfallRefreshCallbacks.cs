/*
 * Context-menu callbacks for refreshing waterfall charts in Excel. RefreshWaterfalls decides
 * whether the action applies by walking the current selection through a chain of checks.
 * ExecuteRefreshWaterfalls performs the refresh through the shared WaterfallManagerExcel instance,
 * but only with a valid license. The image and label getters supply the menu item's icon and text.
 */
namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
    using PowerUser.Model.Helpers;
    using ZalbeVik.Model.Helpers;
    using ZalbeVik.Model.Waterfall;
    using PuCommon.Model.Helpers;
    using PuCommon.Properties;
    using System;

    /// <summary>
    /// Represents the contextual menus constants
    /// </summary>
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {

        /// <summary>
        /// Gets whether the waterfall charts can be refreshed from the current selection
        /// </summary>
        internal bool RefreshWaterfalls()
        {
            // If reading any selection property throws, the catch logs the error and the item is
            // reported as unavailable rather than failing the menu.
            try
            {
                if (ConstantsExcel.Instance.Application.Selection == null)
                {
                    return false;
                }

                if (ConstantsExcel.Instance.Application.Selection.ShapeRange == null)
                {
                    return false;
                }

                // Exactly one shape must be selected; an empty or multi-shape selection returns
                // false.
                if (ConstantsExcel.Instance.Application.Selection.ShapeRange.Count != 1)
                {
                    return false;
                }

                // The selected shape's name must match the manager's chart shape name.
                if (ConstantsExcel.Instance.Application.Selection.ShapeRange.Name != WaterfallManagerExcel.Instance.ChartShapeName)
                {
                    return false;
                }

                // An empty alternative text rejects the shape.
                if (ConstantsExcel.Instance.Application.Selection.ShapeRange.AlternativeText == string.Empty)
                {
                    return false;
                }

                // When all selection checks pass, the result depends on whether the manager has
                // charts.
                return WaterfallManagerExcel.Instance.HasCharts();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Get the refresh waterfall charts image
        /// </summary>
        internal string GetRefreshWaterfallsImage() => "Refresh.png";

        /// <summary>
        /// Refresh waterfall charts
        /// </summary>
        internal void ExecuteRefreshWaterfalls()
        {
            try
            {
                // Without a valid license nothing is refreshed; only a warning is logged.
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
                // Errors are logged and not rethrown, so the menu action ends quietly.
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Get the edit waterfall chart label
        /// </summary>
        internal string GetSpaceAllocationLabel() => Translations.EDIT_WATERFALL_CHART;

    }
}
