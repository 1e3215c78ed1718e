/*
 * Supplies the static callbacks behind a context menu for a tornado chart shape in Excel. The
 * condition check decides whether the menu appears by inspecting the current selection. Each entry
 * then has a label method returning a translated header and an execute method. Each execute method
 * checks the licence before asking the TornadoManagerExcel singleton to select one part of the
 * chart. Exceptions in these callbacks are logged and swallowed, so a failing check hides the menu
 * and a failing action does nothing visible.
 */
using System;
using System.Drawing;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.ModuleInsight;
using ZalbeVik.Model.Tornado;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : PowerUser.Model.CustomUI.Artefacts.ContextMenus.ContextMenusConstants
    {
        #region Tornado


        #region TornadosSelectChartShapesMenu

        #region private methods

        /// <summary>
        /// Check if condition are satisfied to display this menu
        /// </summary>
        private static bool CheckCondition()
        {
            // Any exception while reading the selection or its shape range is logged and turns
            // into false, so the menu is simply not shown.
            try
            {
                var selection = ConstantsExcel.Instance.Application.Selection;
                if (selection == null) return false;

                if (selection.ShapeRange == null) return false;
                // Exactly one shape must be selected; selecting two shapes hides the menu, even if
                // both are tornado charts.
                if (selection.ShapeRange.Count != 1) return false;
                // The shape name must match the chart shape name held by TornadoManagerExcel; the
                // comparison is exact and case-sensitive.
                if (selection.ShapeRange.Name != TornadoManagerExcel.Instance.ChartShapeName) return false;
                // A shape with the right name but empty alternative text is rejected, so the name
                // alone is not enough to show the menu.
                if (selection.ShapeRange.AlternativeText == "") return false;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }
        #endregion

        #endregion


        #region TornadosSelectChartShapesDatas

        #region private methods

        /// <summary>
        /// Get Image of the menu
        /// </summary>
        /// <returns>menu image for WPF</returns>
        private static string DataImage()
        {
            // Only a file name is returned here; the menu image is located from it elsewhere.
            return "SelectionPane.png";
        }

        /// <summary>
        /// Get Header of the menu
        /// </summary>
        /// <returns>menu header</returns>
        private static string DataLabel()
        {
            // The header comes from the Translations resources rather than a literal, unlike the
            // image name above.
            return Translations.DATA;
        }

        /// <summary>
        /// Execute action for the menu
        /// </summary>
        private static void DataExecute()
        {
            try
            {
                // Without a valid licence nothing is selected and only a warning is logged; the
                // other execute methods in this file use the same check.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    TornadoManagerExcel.Instance.SelectData();
                }
                else
                {
                    LogHelper.Warning("This feature is only available in Premium version");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failure in the selection call never
                // propagates out of the menu callback.
                LogHelper.Error(ex);
            }
        }
        #endregion

        #endregion



        #region TornadosSelectChartShapesDataLabels

        #region private methods

        /// <summary>
        /// Get Header of the menu
        /// </summary>
        /// <returns>menu header</returns>
        private static string DataLabelsLabel()
        {
            return Translations.DATA_LABELS;
        }

        /// <summary>
        /// Execute action for the menu
        /// </summary>
        private static void DataLabelsExecute()
        {
            try
            {
                if (LicenseManager.Instance.IsValidLicense)
                {
                    // This is the same licence-gated pattern as DataExecute, differing only in
                    // which chart part is selected.
                    TornadoManagerExcel.Instance.SelectDataLabels();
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
        #endregion

        #endregion


        #region TornadosSelectChartShapesCategories

        #region private methods

        /// <summary>
        /// Get Header of the menu
        /// </summary>
        /// <returns>menu header</returns>
        private static string CategoriesLabel()
        {
            return Translations.CATEGORIES;
        }

        /// <summary>
        /// Execute action for the menu
        /// </summary>
        private static void CategoriesExecute()
        {
            try
            {
                if (LicenseManager.Instance.IsValidLicense)
                {
                    // Selection of the categories is delegated entirely to TornadoManagerExcel;
                    // this method adds only the licence check and error logging.
                    TornadoManagerExcel.Instance.SelectCategories();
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
        #endregion

        #endregion


        #region TornadosSelectChartShapesSeries

        #region private methods

        /// <summary>
        /// Get Header of the menu
        /// </summary>
        /// <returns>menu header</returns>
        private static string SeriesLabel()
        {
            return Translations.SERIES;
        }

        /// <summary>
        /// Execute action for the menu
        /// </summary>
        private static void SeriesExecute()
        {
            try
            {
                if (LicenseManager.Instance.IsValidLicense)
                {
                    // Series selection follows the same delegate-and-log pattern as the other
                    // execute methods.
                    TornadoManagerExcel.Instance.SelectSeries();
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
        #endregion
        #endregion


        #region TornadosRefresh

        #region private methods

        /// <summary>
        /// Get Header of the menu
        /// </summary>
        /// <returns>menu header</returns>
        private static string RefreshLabel()
        {
            // Only a translated header is provided for the refresh entry in this file.
            return Translations.REFRESH_TORNADOS;
        }

        #endregion

        #endregion

        #endregion


    }
}
