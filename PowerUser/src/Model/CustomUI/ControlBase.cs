using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PowerUser.Model.CustomUI.Interfaces;
using PowerUser.Model.CustomUI.Interfaces.Support;

namespace PowerUser.Model.CustomUI
{
    /// <summary>
    /// One control of the custom UI (ribbon, backstage or context menu). The Func members are read
    /// by the ribbon callbacks each time Office asks; the control is written into the custom UI XML
    /// by ToXml, which names those callbacks.
    /// </summary>
    public abstract class ControlBase : IControlContainer, ISupportGetImage
    {
        public string Id { get; set; }
        public bool IsIdMso { get; set; }
        public Func<string> GetLabel { get; set; }
        public Func<string> GetScreentip { get; set; }
        public Func<string> GetSupertip { get; set; }
        public Func<string> GetImage { get; set; }
        public Func<bool> GetVisible { get; set; }
        public string OnAction { get; set; }
        public Action ExecuteAction { get; set; }
        public string Keytip { get; set; }
        public bool IsFreeVersionCompatible { get; set; }

        /// <summary>
        /// True for the FREE_VERSION_ clones and the controls that only the free version shows.
        /// </summary>
        public bool IsFreeVersionSpecific { get; set; }

        public List<ControlBase> Children { get; private set; } = new List<ControlBase>();

        /// <summary>
        /// The element name in the custom UI XML.
        /// </summary>
        protected abstract string XmlName { get; }

        /// <summary>
        /// The callback that OnAction gets when the control does not name one.
        /// </summary>
        protected internal virtual string DefaultOnAction => null;

        /// <summary>
        /// The ribbon, tabs, backstage and context-menus elements carry only their children.
        /// </summary>
        protected virtual bool IsRoot => false;
        protected virtual bool HasVisibleCallback => true;
        protected virtual bool HasEnabledCallback => false;
        protected virtual bool HasSizeCallback => false;

        public void AddChildren(ControlBase control) => Children.Add(control);

        public void AddChildren(IEnumerable<ControlBase> controls) => Children.AddRange(controls);

        public void AddChildren(IControlContainer container) => Children.Add((ControlBase)container);

        public void AddChildren(List<IControlContainer> containers)
        {
            foreach (var container in containers)
            {
                AddChildren(container);
            }
        }

        /// <summary>
        /// A copy with its own id, sharing the callbacks; children are not copied.
        /// </summary>
        public ControlBase Clone(string id)
        {
            var clone = (ControlBase)MemberwiseClone();
            clone.Id = id;
            clone.Children = new List<ControlBase>();
            return clone;
        }

        public virtual XElement ToXml()
        {
            var element = new XElement(CustomUi.Namespace + XmlName);
            if (IsRoot)
            {
                element.Add(Children.ConvertAll(c => c.ToXml()));
                return element;
            }
            if (Id != null)
            {
                element.Add(new XAttribute(IsIdMso ? "idMso" : "id", Id));
            }
            AddCallback(element, "getLabel", GetLabel != null);
            AddCallback(element, "getScreentip", GetScreentip != null);
            AddCallback(element, "getSupertip", GetSupertip != null);
            AddCallback(element, "getImage", GetImage != null);
            AddCallback(element, "getVisible", HasVisibleCallback && !IsIdMso);
            AddCallback(element, "getEnabled", HasEnabledCallback);
            AddCallback(element, "getSize", HasSizeCallback);
            if (Keytip != null)
            {
                element.Add(new XAttribute("keytip", Keytip));
            }
            if (OnAction != null)
            {
                element.Add(new XAttribute("onAction", OnAction));
            }
            foreach (var child in Children)
            {
                element.Add(child.ToXml());
            }
            return element;
        }

        /// <summary>
        /// Callback names are the attribute names with a capital first letter ("getLabel" calls
        /// GetLabel), as the add-in's ribbon callback class names its methods.
        /// </summary>
        protected static void AddCallback(XElement element, string attribute, bool condition)
        {
            if (condition)
            {
                element.Add(new XAttribute(attribute, char.ToUpperInvariant(attribute[0]) + attribute.Substring(1)));
            }
        }
    }
}
