using PowerUser.Model.CustomUI.Artefacts.Backstage.Controls;
using PowerUser.Model.CustomUI.Interfaces;

namespace PowerUser.Model.CustomUI.Artefacts.Backstage
{
    /// <summary>
    /// Builds the backstage tree out of the registered controls.
    /// </summary>
    public class BackstageCreator
    {
        public IControlContainer GetArtefact(PuArtefact artefact)
        {
            return (BackstageObject)CustomUiConstants.GetCustomUiControl(BackstageConstants.BACKSTAGE);
        }
    }
}
