/*
 * Ribbon menu and menu separator elements. The menu adds a getEnabled callback, while the
 * separator drops getVisible and writes a title only when one is set.
 */
using System.Xml.Linq;

namespace PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls
{
    public class RibbonMenu : ControlBase
    {
        protected override string XmlName => "menu";
        protected override bool HasEnabledCallback => true;
    }

    public class RibbonMenuSeparator : ControlBase
    {
        public string Title { get; set; }

        protected override string XmlName => "menuSeparator";
        protected override bool HasVisibleCallback => false;

        public override XElement ToXml()
        {
            var element = base.ToXml();
            if (Title != null)
            {
                element.Add(new XAttribute("title", Title));
            }
            return element;
        }
    }
}
