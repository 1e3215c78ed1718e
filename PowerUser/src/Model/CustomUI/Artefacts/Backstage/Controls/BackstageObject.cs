/*
 * Root control of the backstage markup, written as a "backstage" element.
 */
namespace PowerUser.Model.CustomUI.Artefacts.Backstage.Controls
{
    public class BackstageObject : ControlBase
    {
        protected override string XmlName => "backstage";
        protected override bool IsRoot => true;
    }
}
