/*
 * Supplies the context menu callbacks for a selected Sankey chart shape in Excel. One predicate
 * decides whether the menu applies: the selection must be exactly one shape, named as
 * SankeyManagerExcel's chart shape, with non-empty alternative text. Label methods return
 * translated captions. Each action method checks LicenseManager before handing the work to the
 * SankeyManagerExcel singleton. When the license is not valid it logs a warning instead, and every
 * method with a try block logs exceptions rather than letting them propagate.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.ViewModel;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Sankey;
using ZalbeVik.View.Controls;
using System.Windows.Forms;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    /// <summary>
    /// Define All Context menu styles and actions used in Power User for Excel
    /// </summary>
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Methods

        /// <summary>
        /// Runs the checks in order, cheapest first, and returns true only if all of them pass; any
        /// failed check or exception yields false.
        /// </summary>
        private bool SankeysSelectChartShapesMenu()
        {
            try
            {
                // When the selection is not a shape, such as a cell range, the member reads below
                // may throw; the catch then turns that into false.
                var s = ConstantsExcel.Instance.Application.Selection;
                if (s == null)
                {
                    return false;
                }
                if (s.ShapeRange == null)
                {
                    return false;
                }
                // A selection of several shapes, for example Count 2, is rejected even if the
                // Sankey chart is among them.
                if (s.ShapeRange.Count != 1)
                {
                    return false;
                }
                // Uses the string == operator, so the match is exact and case-sensitive.
                if (s.ShapeRange.Name != SankeyManagerExcel.Instance.ChartShapeName)
                {
                    return false;
                }
                // Only emptiness is tested here; the content of the alternative text is not
                // inspected.
                if (s.ShapeRange.AlternativeText == "")
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so a failing check simply reports that the
                // menu does not apply.
                LogHelper.Error(ex);
                return false;
            }
        }

        private string SankeysSelectChartShapesDatasLabel()
        {
            return Translations.DATA;
        }

        /// <summary>
        /// With an invalid license the selection is left unchanged and only a warning is logged.
        /// </summary>
        private void SankeysSelectChartShapesDatas()
        {
            try
            {
                if (LicenseManager.Instance.IsValidLicense)
                {
                    SankeyManagerExcel.Instance.SelectData();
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

        private string SankeysSelectChartShapesDataLabelsLabel()
        {
            return Translations.DATA_LABELS;
        }

        /// <summary>
        /// Uses the same license gate and error handling as the data action; only the manager call
        /// differs.
        /// </summary>
        private void SankeysSelectChartShapesDataLabels()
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
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private string SankeysSelectChartShapesCategoriesLabel()
        {
            return Translations.CATEGORIES;
        }

        /// <summary>
        /// Same pattern again: license check, one manager call, and errors logged rather than
        /// thrown.
        /// </summary>
        private void SankeysSelectChartShapesCategories()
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
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private string SankeysSelectChartShapesSeriesLabel()
        {
            return Translations.SERIES;
        }

        private void SankeysSelectChartShapesSeries()
        {
            try
            {
                if (LicenseManager.Instance.IsValidLicense)
                {
                    SankeyManagerExcel.Instance.SelectSeries();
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

        private string SankeysSelectChartShapesRefreshTriggerLabel()
        {
            return Translations.REFRESH_SANKEYS;
        }

        /// <summary>
        /// Returns a bare file name with no path, used as the image for the refresh trigger entry.
        /// </summary>
        private string SankeysSelectChartShapesRefreshTriggerImage()
        {
            return "SelectionPane.png";
        }

        #endregion
    }
}
