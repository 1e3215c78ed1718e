/*
 * Names the three custom UI artefacts; PuArtefactsManager repeats the same values as constants.
 */
namespace PowerUser.Model.CustomUI.Artefacts
{
    public enum PuArtefact
    {
        Ribbon,
        Backstage,
        ContextMenus
    }

    public static class PuArtefactsManager
    {
        public const PuArtefact RibbonArtefact = PuArtefact.Ribbon;
        public const PuArtefact BackstageArtefact = PuArtefact.Backstage;
        public const PuArtefact ContextMenusArtefact = PuArtefact.ContextMenus;
    }
}
