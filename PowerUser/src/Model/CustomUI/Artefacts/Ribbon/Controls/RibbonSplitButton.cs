/*
 * A split button that names getEnabled; the in-group kind also names getSize.
 */
namespace PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls
{
    public class RibbonSplitButton : ControlBase
    {
        protected override string XmlName => "splitButton";
        protected override bool HasEnabledCallback => true;
    }

    public class RibbonSplitButtonInGroup : RibbonSplitButton
    {
        protected override bool HasSizeCallback => true;
    }
}
