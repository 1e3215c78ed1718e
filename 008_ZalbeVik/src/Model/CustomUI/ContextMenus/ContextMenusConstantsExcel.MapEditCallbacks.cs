/*
 * Supplies the visibility test, action and label for a map-editing context menu entry in Excel.
 * Visibility reads the live selection dynamically and requires exactly one shape named
 * POWER_USER_DATA_MAP with non-empty alternative text. The action delegates to
 * ActionsExcel.EditMapDesign. Both log exceptions and swallow them.
 */
using PowerUser.Model.CustomUI.Artefacts;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using System;


namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    partial class ContextMenusConstantsExcel: PowerUser.Model.CustomUI.Artefacts.ContextMenus.ContextMenusConstants
    {

        private static bool IsEditMapVisible()
        {
            try
            {
                // Selection is dynamic because its type depends on what the user selected.
                dynamic selection = ConstantsExcel.Instance.Application.Selection;
                if (selection == null)
                    return false;
                if (selection.ShapeRange == null)
                    return false;
                if (selection.ShapeRange.Count != 1)
                    return false;
                if (selection.ShapeRange.Name != "POWER_USER_DATA_MAP")
                    return false;
                // A matching shape with empty alternative text still hides the entry.
                if (selection.ShapeRange.AlternativeText == "")
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                // A selection lacking ShapeRange, such as cells, fails here and hides the entry
                // instead of breaking the menu.
                LogHelper.Error(ex);
                return false;
            }
        }

        private static void EditMapAction()
        {
            try
            {
                ActionsExcel.EditMapDesign();
            }
            catch (Exception ex)
            {
                // Errors from the edit are logged, not passed back to the menu callback.
                LogHelper.Error(ex);
            }
        }

        private static string EditMapLabel()
        {
            return Translations.REFRESH_MAPS;
        }

    }
}
