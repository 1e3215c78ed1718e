/*
 * Excel backstage creator that declares no members and takes all its behaviour from
 * BackstageCreator.
 */
using PowerUser.Model.CustomUI.Artefacts.Backstage;
using PowerUser.Model.CustomUI.Interfaces;

namespace ZalbeVik.Model.CustomUI.Backstage
{
    internal class BackstageCreatorExcel : BackstageCreator, IArtefact
    {
    }
}
