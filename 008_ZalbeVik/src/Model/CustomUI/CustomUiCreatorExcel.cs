/*
 * Builds Excel's custom UI by adding a ribbon artefact to the given CustomUi and, when the running
 * Office version is V2010 or later, backstage and context-menu artefacts after it.
 */
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.CustomUI.Backstage;
using ZalbeVik.Model.CustomUI.ContextMenus;
using ZalbeVik.Model.CustomUI.Ribbon;

namespace ZalbeVik.Model.CustomUI
{
    internal class CustomUiCreatorExcel : CustomUiCreator
    {
        public override void GetCustomUi(PowerUser.Model.CustomUI.CustomUi customUi)
        {
            //Ribbon
            var ribbon = new RibbonCreatorExcel().GetArtefact(PuArtefactsManager.RibbonArtefact);
            customUi.AddChildren(ribbon);
            // Older versions get only the ribbon, which is added first in every case; from V2010
            // on, backstage and then context menus follow in that order.
            if (OfficeGlobals.Instance.PuOfficeApplication.OfficeVersion >= PowerUser.Model.PuOfficeApplication.OfficeVersions.V2010)
            {
                //Backstage
                var backstage = new BackstageCreatorExcel().GetArtefact(PuArtefactsManager.BackstageArtefact);
                customUi.AddChildren(backstage);

                //Context menus
                var contextMenus = new ContextMenusCreatorExcel().GetArtefact(PuArtefactsManager.ContextMenusArtefact);
                customUi.AddChildren(contextMenus);
            }
        }
    }
}
