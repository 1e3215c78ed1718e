namespace PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls
{
    public class RibbonButton : ControlBase
    {
        protected override string XmlName => "button";
        protected internal override string DefaultOnAction => "OnButtonClicked";
        protected override bool HasEnabledCallback => true;
    }

    /// <summary>
    /// A button in a menu.
    /// </summary>
    public class RibbonClassicButton : RibbonButton
    {
    }

    /// <summary>
    /// The clickable half of a split button.
    /// </summary>
    public class RibbonSplitDefaultButton : RibbonButton
    {
    }

    /// <summary>
    /// A button placed directly in a group, whose size the action manager decides.
    /// </summary>
    public class RibbonButtonInGroup : RibbonButton
    {
        protected override bool HasSizeCallback => true;
    }
}
