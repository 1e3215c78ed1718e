/*
 * Supplies the enable check and click action for an Excel context-menu entry that edits a Mekko
 * chart. The check decides from the current selection whether the entry applies, and the action
 * opens the add-in task pane only when the license is valid.
 */
namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    using System;
    using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
    using PowerUser.Model.Helpers;
    using PowerUser.Model.TaskPane;
    using ZalbeVik.Model.Helpers;
    using ZalbeVik.Model.Mekko;
    using PuCommon.Model.Helpers;
    using PuCommon.Properties;
    using Exception = System.Exception;

    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        public bool EditMekkoChart()
        {
            try
            {
                // Selection is read late-bound, so a selection type lacking the members used below
                // throws and ends in the catch rather than a compile error.
                dynamic sel = ConstantsExcel.Instance.Application.Selection;
                if (sel == null)
                {
                    return false;
                }

                dynamic dynashape = sel.ShapeRange;
                // Short-circuiting checks null before Count and Name; a two-shape selection, or
                // one shape under another name, returns false.
                if (dynashape == null || dynashape.Count != 1 || dynashape.Name != MekkoManagerExcel.Instance.ChartShapeName)
                {
                    return false;
                }

                dynamic dynashape2 = sel.ShapeRange;
                // A correctly named shape with empty alternative text is still reported as not
                // editable.
                if (dynashape2.AlternativeText == "")
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as not editable, so the menu entry stays
                // disabled instead of propagating the error.
                LogHelper.Error(e);
                return false;
            }
        }

        public void EditMekkoChartSetup()
        {
            try
            {
                // Without a valid license nothing opens; only a warning is logged.
                if (LicenseManager.Instance.IsValidLicense)
                {
                    TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.AddInPane);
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

        public string EditMekkoChartTooltip()
        {
            return Translations.SELECT_SANKEY_SHAPES;
        }
    }
}
