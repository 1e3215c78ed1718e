using System.Collections.Generic;
using System.Xml.Linq;
using PowerUser.Model.CustomUI.Interfaces;

namespace PowerUser.Model.CustomUI
{
    /// <summary>
    /// The root of the custom UI: the ribbon, backstage and context menus that the CustomUiCreator
    /// adds, written as the customUI XML that Office asks the add-in for.
    /// </summary>
    public class CustomUi : IControlContainer
    {
        public static readonly XNamespace Namespace = "http://schemas.microsoft.com/office/2009/07/customui";

        public List<ControlBase> Children { get; } = new List<ControlBase>();

        public void AddChildren(ControlBase control) => Children.Add(control);

        public void AddChildren(IEnumerable<ControlBase> controls) => Children.AddRange(controls);

        public void AddChildren(IControlContainer container) => Children.Add((ControlBase)container);

        public void AddChildren(List<IControlContainer> containers) => containers.ForEach(AddChildren);

        public XDocument ToXml()
        {
            var root = new XElement(Namespace + "customUI",
                new XAttribute("onLoad", "OnRibbonLoad"),
                new XAttribute("loadImage", "LoadImage"));
            foreach (var child in Children)
            {
                root.Add(child.ToXml());
            }
            return new XDocument(root);
        }

        public override string ToString() => ToXml().ToString();
    }
}
