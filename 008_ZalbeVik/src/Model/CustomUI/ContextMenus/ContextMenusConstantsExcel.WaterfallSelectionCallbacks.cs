/*
 * Provides the context-menu callbacks for a waterfall chart shape selected in Excel. A predicate
 * decides whether the menu applies to the current selection. Each item then has text and icon
 * getters plus an action. Each action checks the license, hands the real work to the shared
 * WaterfallManagerExcel instance, and logs instead of throwing.
 */
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.Helpers;
using PowerUser.Model.Waterfall;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Waterfall;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using System;
using System.Windows;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region ContextMenusConstants definition

        /// <summary>
        /// Returns true only when the Excel selection is exactly one shape named like the manager's
        /// chart shape and carrying non-empty alternative text. A null selection or one without a
        /// ShapeRange gives false.
        /// </summary>
        internal bool WaterfallsSelectChartShapesMenu()
        {
            // Any exception while reading the selection is logged and treated as false, so this
            // check never throws to its caller.
            try
            {
                var selection = ConstantsExcel.Instance.Application.Selection;
                if (selection == null) return false;
                if (selection.ShapeRange == null) return false;
                if ((selection.ShapeRange.Count != 1)) return false;
                if (selection.ShapeRange.Name != WaterfallManagerExcel.Instance.ChartShapeName) return false;
                // A shape with the matching name but empty alternative text is still rejected.
                if (selection.ShapeRange.AlternativeText == "") return false;
                return true;

            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Returns an image file name, while the text getters return labels from the translation
        /// resources.
        /// </summary>
        internal string WaterfallsSelectChartShapesData() => "SelectionPane.png";
        internal string WaterfallsSelectChartShapesDatasText() => Translations.DATA;
        internal void WaterfallsSelectChartShapesDatas()
        {
            try
            {
                // Without a valid license the action only logs a warning and changes nothing. The
                // same gate is repeated in every action below.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    WaterfallManagerExcel.Instance.SelectData();
                }
                else
                {
                    LogHelper.Warning("This feature is only available in Premium version");
                }
            }
            catch (Exception e)
            {
                // Errors raised by the manager are logged and swallowed, so the menu action itself
                // never throws.
                LogHelper.Error(e);
            }
        }
        internal string WaterfallsSelectChartShapesDataLabelsText() => Translations.DATA_LABELS;
        /// <summary>
        /// Follows the same license check and error handling as the data action, delegating to
        /// SelectDataLabels.
        /// </summary>
        internal void WaterfallsSelectChartShapesDataLabels()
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
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        internal string WaterfallsSelectChartShapesCategoriesText() => Translations.CATEGORIES;
        /// <summary>
        /// Same pattern, delegating to SelectCategories.
        /// </summary>
        internal void WaterfallsSelectChartShapesCategories()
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
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        internal string WaterfallsSelectChartShapesLegendText() => Translations.LEGEND;
        /// <summary>
        /// Same pattern, delegating to SelectLegend.
        /// </summary>
        internal void WaterfallsSelectChartShapesLegend()
        {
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
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Label for the refresh item, read from the translation resources.
        /// </summary>
        internal string WaterfallsSelectChartShapesRefreshText() => Translations.REFRESH_WATERFALLS;
        #endregion
    }
}
