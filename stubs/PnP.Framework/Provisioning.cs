// Stand-in for the PnP.Framework provisioning engine: reads a PnP provisioning template's XML
// and applies it to a web through the CSOM stand-in. Applying creates the lists that the
// template names (with their fields and content type bindings); nothing more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PnP.Framework.Provisioning.Model;
using PnP.Framework.Provisioning.ObjectHandlers;

namespace PnP.Framework.Provisioning.Model
{
    public enum ProvisioningTemplateScope { Undefined, Site, Web, RootSite }

    public partial class ProvisioningTemplate
    {
        public string Id { get; set; }
        public ProvisioningTemplateScope Scope { get; set; }
        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<ListInstance> Lists { get; } = new List<ListInstance>();
    }

    public partial class ListInstance
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public int TemplateType { get; set; }
        public bool OnQuickLaunch { get; set; }
        public bool EnableVersioning { get; set; }
        public bool EnableMinorVersions { get; set; }
        public bool ForceCheckout { get; set; }
        public List<ContentTypeBinding> ContentTypeBindings { get; } = new List<ContentTypeBinding>();
        public List<Field> Fields { get; } = new List<Field>();
    }

    public partial class ContentTypeBinding
    {
        public string ContentTypeId { get; set; }
    }

    public partial class Field
    {
        public string SchemaXml { get; set; }
    }
}

namespace PnP.Framework.Provisioning.Providers.Xml
{
    public abstract partial class XMLTemplateProvider
    {
        /// <summary>Reads the first ProvisioningTemplate of the XML (any PnP schema version).</summary>
        public virtual ProvisioningTemplate GetTemplate(Stream stream)
        {
            var root = XElement.Load(stream);
            var node = root.DescendantsAndSelf().First(e => e.Name.LocalName == "ProvisioningTemplate");
            var template = new ProvisioningTemplate
            {
                Id = (string)node.Attribute("ID"),
                Scope = Enum.TryParse<ProvisioningTemplateScope>((string)node.Attribute("Scope"), out var scope) ? scope : ProvisioningTemplateScope.Undefined
            };
            foreach (var parameter in root.Descendants().Where(e => e.Name.LocalName == "Parameter"))
                template.Parameters[(string)parameter.Attribute("Key")] = parameter.Value;
            foreach (var list in node.Descendants().Where(e => e.Name.LocalName == "ListInstance"))
            {
                var instance = new ListInstance
                {
                    Title = (string)list.Attribute("Title"),
                    Description = (string)list.Attribute("Description"),
                    Url = (string)list.Attribute("Url"),
                    TemplateType = (int?)list.Attribute("TemplateType") ?? 100,
                    OnQuickLaunch = (bool?)list.Attribute("OnQuickLaunch") ?? false,
                    EnableVersioning = (bool?)list.Attribute("EnableVersioning") ?? false,
                    EnableMinorVersions = (bool?)list.Attribute("EnableMinorVersions") ?? false,
                    ForceCheckout = (bool?)list.Attribute("ForceCheckout") ?? false
                };
                instance.ContentTypeBindings.AddRange(list.Descendants().Where(e => e.Name.LocalName == "ContentTypeBinding")
                    .Select(b => new ContentTypeBinding { ContentTypeId = (string)b.Attribute("ContentTypeID") }));
                instance.Fields.AddRange(list.Elements().Where(e => e.Name.LocalName == "Fields").Elements()
                    .Select(f => new Model.Field { SchemaXml = StripNamespaces(f).ToString() }));
                template.Lists.Add(instance);
            }
            return template;
        }

        private static XElement StripNamespaces(XElement element) =>
            new XElement(element.Name.LocalName, element.Attributes().Where(a => !a.IsNamespaceDeclaration),
                element.Nodes().Select(n => n is XElement e ? StripNamespaces(e) : n));
    }

    public partial class XMLStreamTemplateProvider : XMLTemplateProvider
    {
    }
}

namespace PnP.Framework.Provisioning.ObjectHandlers
{
    public partial class ProvisioningTemplateApplyingInformation
    {
    }
}

namespace PnP.Framework.Provisioning.Connectors
{
    internal static class NamespaceOfConnectors
    {
    }
}

namespace PnP.Framework.Provisioning.Extensions
{
    internal static class NamespaceOfExtensions
    {
    }
}

namespace Microsoft.SharePoint.Client
{
    public static partial class WebExtensions
    {
        private static readonly Dictionary<string, string> BuiltInContentTypeNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "0x01", "Item" }, { "0x0101", "Document" }, { "0x0120", "Folder" }, { "0x0120D520", "Document Set" }
        };

        /// <summary>Creates the template's lists that the web does not have yet, with their fields and content types.</summary>
        public static void ApplyProvisioningTemplate(this Web web, ProvisioningTemplate template, ProvisioningTemplateApplyingInformation applyingInformation = null)
        {
            var context = web.Context;
            // Only {parameter:Key} tokens are replaced in this stub; the real PnP token parser
            // also resolves tokens such as {site}, {sitecollection} and {listid:Title}.
            string Token(string value) => value == null ? null :
                Regex.Replace(value, @"\{parameter:([^}]+)\}", m => template.Parameters.TryGetValue(m.Groups[1].Value, out var v) ? v : m.Value, RegexOptions.IgnoreCase);

            // Only lists are provisioned here, and applyingInformation is ignored; the real engine
            // also runs handlers for site fields, content types, files, navigation and more, and
            // uses the applying information to choose handlers and report progress.
            foreach (var instance in template.Lists)
            {
                var title = Token(instance.Title);
                var list = web.Lists.FirstOrDefault(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase));
                // A list that already exists keeps its settings in this stub, whereas the real
                // list handler updates an existing list's properties, such as its versioning
                // settings.
                if (list == null)
                {
                    list = web.Lists.Add(new ListCreationInformation
                    {
                        Title = title,
                        Description = Token(instance.Description),
                        Url = Token(instance.Url),
                        TemplateType = instance.TemplateType,
                        QuickLaunchOption = instance.OnQuickLaunch ? QuickLaunchOptions.On : QuickLaunchOptions.Off
                    });
                    list.EnableVersioning = instance.EnableVersioning;
                    list.EnableMinorVersions = instance.EnableMinorVersions;
                    list.ForceCheckout = instance.ForceCheckout;
                    list.Update();
                    context.ExecuteQueryRetry();
                }

                var fieldNames = new HashSet<string>(list.Fields.Select(f => f.InternalName));
                foreach (var field in instance.Fields)
                {
                    var schema = XElement.Parse(Token(field.SchemaXml));
                    if (!fieldNames.Contains((string)schema.Attribute("Name") ?? (string)schema.Attribute("StaticName") ?? (string)schema.Attribute("DisplayName")))
                        list.Fields.AddFieldAsXml(schema.ToString(), true, AddFieldOptions.AddFieldInternalNameHint);
                }
                context.ExecuteQueryRetry();

                // Bindings are written straight into the list's stored XML as new list content
                // types, with the binding ID plus "00" plus a GUID as the ID, without looking for
                // the content type in the site; the real engine adds an existing site content type
                // to the list through the client object model.
                var listFile = Path.Combine(list.Locate(), StubStore.ListFile);
                var listXml = StubStore.Load(listFile);
                foreach (var binding in instance.ContentTypeBindings.Select(b => Token(b.ContentTypeId)))
                {
                    if (listXml.Elements("contentType").Any(c => ((string)c.Attribute("Id")).StartsWith(binding, StringComparison.OrdinalIgnoreCase))) continue;
                    listXml.Add(new XElement("contentType", new XAttribute("Id", binding + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant()),
                        new XAttribute("Name", BuiltInContentTypeNames.TryGetValue(binding, out var name) ? name : binding)));
                }
                StubStore.Save(listXml, listFile);
            }
        }
    }
}
