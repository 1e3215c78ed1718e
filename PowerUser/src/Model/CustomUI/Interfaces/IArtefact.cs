/*
 * Gives the container built for a chosen PuArtefact.
 */
using PowerUser.Model.CustomUI.Artefacts;

namespace PowerUser.Model.CustomUI.Interfaces
{
    public interface IArtefact
    {
        IControlContainer GetArtefact(PuArtefact artefact);
    }
}
