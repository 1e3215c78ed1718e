/*
 * Decides whether to offer a Sankey refresh action in Excel and carries it out, with separate
 * methods for availability, icon name, caption and the click handler. Availability requires
 * exactly one selected shape whose name matches the Sankey chart shape name and whose alternative
 * text is not empty, and at least one chart must exist. The click refreshes the charts only under
 * a valid license. Exceptions are logged and swallowed.
 */
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using PowerUser.Model.CustomUI.Artefacts.CtxMenuTblMgr;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.CustomUI.ContextMenus.ActionManager;
using PowerUser.Model.CustomUI.Interfaces;
using PowerUser.ViewModel.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Plugins;
using ZalbeVik.Model.Sankey;
using ZalbeVik.ViewModel.Sankey;
using PowerUser.Model.CustomUI.Actions.CustomAction;
using System;
using ZalbeVik.Model.SqlQueries;
using PowerUser.Model.CustomUI.Artefacts.CtxMenusManager;
using PowerUser.ViewModel.Sql;
using ZalbeVik.ViewModel;
using PuCommon.Properties;
using PuCommon.Model.Helpers;
using PuCommon.Model.Singletons;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Methods

        private bool RefreshSankeys()
        {
            try
            {
                // Selection is read as dynamic, so a selection without a ShapeRange member fails
                // at runtime and falls to the catch, giving false.
                dynamic selection = ConstantsExcel.Instance.Application.Selection;
                // The checks short-circuit in order. For example, with two shapes selected the
                // Count is 2, so the method returns false before the name is compared.
                if (selection == null
                    || selection.ShapeRange == null
                    || selection.ShapeRange.Count != 1
                    || selection.ShapeRange.Name != SankeyManagerExcel.Instance.ChartShapeName
                    || selection.ShapeRange.AlternativeText == "")
                {
                    return false;
                }
                
                // The chart lookup runs only after the selection passes every check above.
                return SankeyManagerExcel.Instance.HasCharts();
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception);
                return false;
            }
        }

        private string RefreshSankeysImage()
        {
            return "Refresh.png";
        }

        private void RefreshSankeysBtn()
        {
            try
            {
                // Without a valid license nothing is refreshed and only a warning is logged.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    SankeyManagerExcel.Instance.RefreshCharts();
                }
                else
                {
                    LogHelper.Warning("This feature is only available in Premium version");
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so a failed refresh does not propagate
                // to the caller.
                LogHelper.Error(exception);
            }
        }

        private string RefreshSankeysLabel()
        {
            return Translations.EDIT_SANKEY_CHART;
        }

        #endregion
    }
}
