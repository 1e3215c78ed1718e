namespace PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls
{
    /// <summary>
    /// The contextMenus element, holding one ContextMenuObject per Office context menu.
    /// </summary>
    public class ContextMenusObject : ControlBase
    {
        protected override string XmlName => "contextMenus";
        protected override bool IsRoot => true;
    }

    /// <summary>
    /// One of Office's own context menus (IsIdMso), to which controls are added.
    /// </summary>
    public class ContextMenuObject : ControlBase
    {
        protected override string XmlName => "contextMenu";
        protected override bool HasVisibleCallback => false;
    }
}
