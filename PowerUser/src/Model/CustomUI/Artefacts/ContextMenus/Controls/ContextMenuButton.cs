/*
 * Context-menu button and menu controls; both ask for an enabled callback, and a button without an
 * OnAction uses "OnButtonClicked".
 */
namespace PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls
{
    public class ContextMenuButton : ControlBase
    {
        protected override string XmlName => "button";
        protected internal override string DefaultOnAction => "OnButtonClicked";
        protected override bool HasEnabledCallback => true;
    }

    public class ContextMenuMenu : ControlBase
    {
        protected override string XmlName => "menu";
        protected override bool HasEnabledCallback => true;
    }
}
