/*
 * The ribbon and tabs roots, which ControlBase writes as bare elements holding only their
 * children, and the tab element under them.
 */
namespace PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls
{
    public class RibbonObject : ControlBase
    {
        protected override string XmlName => "ribbon";
        protected override bool IsRoot => true;
    }

    public class RibbonTabs : ControlBase
    {
        protected override string XmlName => "tabs";
        protected override bool IsRoot => true;
    }

    public class RibbonTab : ControlBase
    {
        protected override string XmlName => "tab";
    }
}
