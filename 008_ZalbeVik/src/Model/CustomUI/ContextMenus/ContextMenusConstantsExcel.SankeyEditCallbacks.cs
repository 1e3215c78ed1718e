/*
 * Decides whether the selected shape is an editable sankey chart, and opens the sankey manager
 * task pane when the edit command runs. The check reads the Excel application's current selection
 * and compares it with the chart shape name held by the sankey manager singleton. The command
 * depends on the license manager and task pane manager singletons. Also returns the translated
 * label for the waterfall shape selection menu.
 */
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.Helpers;
using PowerUser.Model.TaskPane;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Sankey;
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using System;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Sankey Ctx

        /// <summary>
        /// Edit sankey chart on shape contextual menu
        /// </summary>
        internal bool EditSankeyChart()
        {
            try
            {
                // The selection is dynamic, so its members resolve at runtime; a selection without
                // the expected members throws, which the catch below turns into false.
                dynamic selection = ConstantsExcel.Instance.Application.Selection;
                if (selection == null)
                {
                    return false;
                }
                if (selection.ShapeRange == null)
                {
                    return false;
                }
                // Multi-shape selections are rejected, so the later Name and AlternativeText reads
                // apply to a single shape.
                if (selection.ShapeRange.Count != 1)
                {
                    return false;
                }
                if (selection.ShapeRange.Name != SankeyManagerExcel.Instance.ChartShapeName)
                {
                    return false;
                }
                // A shape with the right name but empty alternative text is still not treated as
                // editable.
                if (selection.ShapeRange.AlternativeText == "")
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Open the sankey manager task pane
        /// </summary>
        internal void EditSankeyChartButtonCommands()
        {
            try
            {
                // Without a valid license the pane is never opened; only a warning is logged.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.SankeyManager);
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

        /// <summary>
        /// Get Select Waterfall waterfall chart menu name
        /// </summary>
        /// <returns></returns>
        public string GetSelectWaterfallMenu()
        {
            return Translations.SELECT_WATERFALL_SHAPES;
        }
    }
}
