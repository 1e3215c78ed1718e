using PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls;
using PowerUser.Model.CustomUI.Interfaces;

namespace PowerUser.Model.CustomUI.Artefacts.Ribbon
{
    /// <summary>
    /// Builds the ribbon tree out of the registered controls.
    /// </summary>
    public abstract class RibbonCreator
    {
        protected ControlBase GetControlBase(string id) => CustomUiConstants.GetCustomUiControl(id);

        protected T GetControlBase<T>(string id) where T : ControlBase => (T)GetControlBase(id);

        /// <summary>
        /// The group that the free version shows to renew the licence or see the offers.
        /// </summary>
        protected IControlContainer CreateGroupRenewLicense()
        {
            var group = GetControlBase<RibbonGroup>(RibbonConstants.FREE_VERSION_PREFIX + "groupRenewLicense");
            group.AddChildren(GetControlBase(RibbonConstants.FREE_VERSION_PREFIX + "btnInsertLicenseKey"));
            group.AddChildren(GetControlBase("btnOurOffers"));
            return group;
        }
    }
}
