/*
 * Supplies three context-menu callbacks for map refreshing. One decides whether the refresh item
 * applies, one gives its icon file name, and one performs the refresh. The check passes only when
 * exactly one shape named POWER_USER_DATA_MAP with non-empty alternative text is selected and the
 * map helper reports maps. Both the check and the action log exceptions instead of throwing, so a
 * failure yields false or does nothing.
 */
using System;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : PowerUser.Model.CustomUI.Artefacts.ContextMenus.ContextMenusConstants
    {
        #region Private

        #region Maps

        private bool RefreshMaps()
        {
            try
            {
                // The selection is dynamic, so if the selected object has no ShapeRange member,
                // the access below throws and the catch returns false.
                dynamic selection = Helpers.ConstantsExcel.Instance.Application.Selection;
                if (selection == null)
                {
                    return false;
                }

                if (selection.ShapeRange == null)
                {
                    return false;
                }

                if (selection.ShapeRange.Count != 1)
                {
                    return false;
                }

                if (selection.ShapeRange.Name != "POWER_USER_DATA_MAP")
                {
                    return false;
                }

                if (selection.ShapeRange.AlternativeText == "")
                {
                    return false;
                }

                // The shape checks above only gate this call; the helper's answer becomes the
                // result.
                return Helpers.MapHelper.Instance.HasMaps();
            }
            catch (Exception ex)
            {
                PuCommon.Model.Helpers.LogHelper.Error(ex);
                return false;
            }
        }

        private string RefreshMapIcon()
        {
            return "Refresh.png";
        }

        private void RefreshMap()
        {
            try
            {
                // Without a valid license, only a warning is logged and no refresh runs.
                if (PowerUser.Model.Helpers.LicenseManager.Instance.IsValidLicense)
                {
                    Helpers.MapHelper.Instance.RefreshMaps();
                }
                else
                {
                    PuCommon.Model.Helpers.LogHelper.Warning("This feature is only available in Premium version");
                }
            }
            catch (Exception ex)
            {
                PuCommon.Model.Helpers.LogHelper.Error(ex);
            }
        }
        #endregion Maps
        #endregion Private
    }
}
