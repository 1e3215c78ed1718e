/*
 * Excel-side backstage constants type; its InitializeDicts override has an empty body and adds no
 * entries.
 */
using PowerUser.Model.CustomUI.Artefacts.Backstage;
using PowerUser.Model.CustomUI.Interfaces;

namespace ZalbeVik.Model.CustomUI.Backstage
{
    internal class BackstageConstantsExcel : BackstageConstants, IBackstageConstantExcel
    {
        protected override void InitializeDicts(){}
    }
}
