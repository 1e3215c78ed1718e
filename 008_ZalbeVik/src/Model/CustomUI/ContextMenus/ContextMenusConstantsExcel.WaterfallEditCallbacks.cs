/*
 * Context-menu callbacks for Excel waterfall charts. The enabled check passes only when the
 * current selection is exactly one shape whose name equals the waterfall manager's chart shape
 * name and whose alternative text is not empty. The click handler opens the waterfall task pane
 * only under a valid license. A label getter supplies translated text.
 */
#region references

using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.Helpers;
using PowerUser.Model.TaskPane;
using PowerUser.Model.Waterfall;
using ZalbeVik.Model.Charts;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Waterfall;
using PuCommon.Properties;
using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using Office = Microsoft.Office;
using LogHelper = PuCommon.Model.Helpers.LogHelper;

#endregion

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    /// <summary>
    /// Constants class defining the ids of the various
    /// ribbon controls
    /// </summary>
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Methods


        /// <summary>
        /// Method checking whether the edit waterfall chart context menu should be enabled
        /// </summary>
        internal bool EditWaterfallChart() 
        {
            try
            {
                // Any exception while reading the selection or its shapes ends in the catch below,
                // which leaves the menu item disabled.
                var selection = ConstantsExcel.Instance.Application.Selection;

                if (selection == null)
                {
                    return false;
                }

                if (selection.ShapeRange == null)
                {
                    return false;
                }

                // Exactly one shape is required: selecting the chart together with a second shape
                // gives a count of 2 and disables the item.
                if (selection.ShapeRange.Count != 1)
                {
                    return false;
                }

                if (selection.ShapeRange.Name != WaterfallManagerExcel.Instance.ChartShapeName)
                { 
                    return false;
                }
            
                // A chart shape with the right name but empty alternative text is still rejected.
                if (selection.ShapeRange.AlternativeText == "")
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Errors are logged and the item reports disabled rather than letting the
                // exception escape the callback.
                LogHelper.Error(e);
                return false;
            }            
        }

        /// <summary>
        /// Onn Click method for the edit waterfall chart context menu
        /// </summary>
        internal void OnEditWaterfallChartClick() 
        {
            try
            {
                // Without a valid license no task pane is opened; the only effect is the warning
                // written to the log.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.Waterfall);                    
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
        /// Button label
        /// </summary>
        internal string OnGetSelectUpBarsTornadoLabel()
        {
            // The label comes from the Translations resources rather than a literal string.
            return Translations.SELECT_TORNADO_SHAPES;
        }
        #endregion
    }
}
