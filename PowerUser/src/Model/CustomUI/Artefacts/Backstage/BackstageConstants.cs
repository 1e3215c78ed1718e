using System.Collections.Generic;
using PowerUser.Model.CustomUI.Artefacts.Backstage.Controls;

namespace PowerUser.Model.CustomUI.Artefacts.Backstage
{
    /// <summary>
    /// The backstage controls. The framework registers the backstage root; the application adds its
    /// entries in InitializeDicts.
    /// </summary>
    public abstract class BackstageConstants : ArtefactConstants
    {
        public const string BACKSTAGE = "backstage";

        protected override void InitializeBaseDicts()
        {
            Dicts.Add(new Dictionary<string, ControlBase> { { BACKSTAGE, new BackstageObject { Id = BACKSTAGE } } });
        }
    }
}
