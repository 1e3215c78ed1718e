/*
 * Backs a context-menu entry for editing a tornado chart in Excel. EditTornadoChart checks whether
 * the current selection is the tornado chart shape, EditTornadoChartBtn opens the tornado task
 * pane only when the license is valid, and EditTornadoChartLabel supplies the entry's caption from
 * the translation resources.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.Tornado;
using PowerUser.Model.TaskPane;
using PowerUser.Model;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Tornado;
using PowerUser.Model.SingleInstance;
using ZalbeVik.Model.Helpers;
using Microsoft.Office.Core;
using ZalbeVik.Model.Map;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region  Tornado

        /// <summary>
        /// Returns true only for a selection of exactly one shape whose name equals ChartShapeName
        /// and whose alternative text is non-empty. Any exception, such as one from a selection
        /// with no ShapeRange member, is logged and yields false.
        /// </summary>
        internal bool EditTornadoChart()
        {
            try
            {
                var selection = ConstantsExcel.Instance.Application.Selection;
                if (selection == null)
                {
                    return false;
                }
                if (selection.ShapeRange == null)
                {
                    return false;
                }
                // Multi-shape selections are rejected so that the Name and AlternativeText checks
                // below apply to a single shape.
                if (selection.ShapeRange.Count != 1)
                {
                    return false;
                }
                if (selection.ShapeRange.Name != TornadoManagerExcel.Instance.ChartShapeName)
                {
                    return false;
                }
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

        internal void EditTornadoChartBtn()
        {
            try
            {
                // With no valid license, only a warning is logged and the pane stays closed.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.TornadoTaskPane);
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

        internal string EditTornadoChartLabel()
        {
            return Translations.EDIT_TORNADO_CHART;
        }

        #endregion
    }
}
