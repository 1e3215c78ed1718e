/*
 * A toggle button that clicks through OnToggleButtonClicked and names getEnabled; the in-group
 * kind also names getSize.
 */
using System.Xml.Linq;

namespace PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls
{
    public class RibbonToggleButton : ControlBase
    {
        protected override string XmlName => "toggleButton";
        protected internal override string DefaultOnAction => "OnToggleButtonClicked";
        protected override bool HasEnabledCallback => true;

        public override XElement ToXml()
        {
            var element = base.ToXml();
            // The condition is the constant true, so every toggle button, in a group or not, names
            // GetPressed.
            AddCallback(element, "getPressed", true);
            return element;
        }
    }

    public class RibbonToggleButtonInGroup : RibbonToggleButton
    {
        protected override bool HasSizeCallback => true;
    }
}
