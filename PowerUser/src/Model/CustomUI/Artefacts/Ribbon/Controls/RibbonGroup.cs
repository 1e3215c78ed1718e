/*
 * A ribbon group element that writes autoScale only when AutoScale has a value, so null omits the
 * attribute.
 */
using System.Xml.Linq;

namespace PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls
{
    public class RibbonGroup : ControlBase
    {
        public bool? AutoScale { get; set; }

        protected override string XmlName => "group";

        public override XElement ToXml()
        {
            var element = base.ToXml();
            if (AutoScale.HasValue)
            {
                // The value is written in lowercase because bool.ToString would give "True".
                element.Add(new XAttribute("autoScale", AutoScale.Value ? "true" : "false"));
            }
            return element;
        }
    }
}
