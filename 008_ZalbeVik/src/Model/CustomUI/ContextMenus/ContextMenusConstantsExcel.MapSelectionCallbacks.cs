/*
 * Supplies the label, image, visibility and action callbacks for a context menu over a data map
 * shape in Excel. The menu check reads the live application selection. The legend items ask the
 * shared map helper whether a legend or colour legend exists and, with a valid licence, select it.
 * Every callback that can fail catches the exception, logs it and falls back to false or to doing
 * nothing.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;
using PowerUser.Model.Helpers;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        /// <summary>
        /// Single shared instance, typed as the base class and created by the static field
        /// initializer.
        /// </summary>
        public static ContextMenusConstants Instance = new ContextMenusConstantsExcel();

        /// <summary>
        /// Declared with new, so it hides the base member instead of overriding it: code that reads
        /// Classname through a ContextMenusConstants reference gets the base value.
        /// </summary>
        public new string Classname => "WorkshopGis_ContextMenus.ContextMenusConstants";

        //Select shapes
        private bool MapsSelectShapesMenu()
        {
            try
            {
                // Checks run in order and stop at the first failure. The menu applies only to
                // exactly one selected shape with that exact name and non-empty alternative text.
                // An exception from any of these reads is logged and counts as false.
                if (ConstantsExcel.Instance.Application.Selection == null)
                    return false;
                if (ConstantsExcel.Instance.Application.Selection.ShapeRange == null)
                    return false;
                if (ConstantsExcel.Instance.Application.Selection.ShapeRange.Count != 1)
                    return false;
                if(ConstantsExcel.Instance.Application.Selection.ShapeRange.Name != "POWER_USER_DATA_MAP")
                    return false;
                if (ConstantsExcel.Instance.Application.Selection.ShapeRange.AlternativeText == "")
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        private string MapsSelectShapesColorLegendImage()
        {
            return "SelectionPane.png";
        }

        private string MapsSelectShapesColorLegendLabel()
        {
            return Translations.COLOR_LEGEND;
        }

        private bool MapsSelectShapesColorLegendVisible()
        {
            try
            {
                return MapHelper.Instance.HasColorLegend();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        private void MapsSelectShapesColorLegend()
        {
            try
            {
                // The licence is checked only here, not in the visibility callback, so the item
                // shows without a licence and only logs a warning when clicked.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    MapHelper.Instance.SelectColorLegend();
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

        private string MapsSelectShapesLegendLabel()
        {
            return Translations.LEGEND;
        }

        private bool MapsSelectShapesLegendVisible()
        {
            try
            {
                return MapHelper.Instance.HasLegend();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        private void MapsSelectShapesLegend()
        {
            try
            {
                // Same licence gate as the colour legend action.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    MapHelper.Instance.SelectLegend();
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

        private string MapsSelectShapesLabelLabel()
        {
            return Translations.EDIT_MAP_DESIGN;
        }
    }
}
