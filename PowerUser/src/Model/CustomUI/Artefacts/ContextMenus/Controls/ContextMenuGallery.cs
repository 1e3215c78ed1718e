using System.Xml.Linq;

namespace PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls
{
    /// <summary>
    /// A gallery whose items report their own id to OnGalleryButtonClicked.
    /// </summary>
    public class ContextMenuGallery : ControlBase
    {
        public int Columns { get; set; } = 1;

        protected override string XmlName => "gallery";
        protected internal override string DefaultOnAction => "OnGalleryButtonClicked";
        protected override bool HasEnabledCallback => true;

        public override XElement ToXml()
        {
            var element = base.ToXml();
            element.Add(new XAttribute("columns", Columns));
            return element;
        }
    }

    /// <summary>
    /// Gallery items take no callbacks: their label and image are written as they are when the
    /// custom UI is built.
    /// </summary>
    public class ContextMenuGalleryItem : ControlBase
    {
        protected override string XmlName => "item";

        public override XElement ToXml()
        {
            var element = new XElement(CustomUi.Namespace + XmlName, new XAttribute("id", Id));
            if (GetLabel != null)
            {
                element.Add(new XAttribute("label", GetLabel()));
            }
            if (GetImage != null)
            {
                element.Add(new XAttribute("image", GetImage()));
            }
            return element;
        }
    }
}
