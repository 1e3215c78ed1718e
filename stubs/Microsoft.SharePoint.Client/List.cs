// Stand-in for the CSOM List, ListCollection, Field and ContentType types and their enums
// (Microsoft.SharePoint.Client), over the on-disk tenant of StubStore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public partial class ListCollection : ClientObjectCollection<List>
    {
        /// <summary>The columns that every new list has and that items are written through.</summary>
        private static readonly (string Name, string Title, FieldType Type)[] BuiltInFields =
        {
            ("Title", "Title", FieldType.Text), ("ContentTypeId", "Content Type ID", FieldType.ContentTypeId),
            ("Created", "Created", FieldType.DateTime), ("Modified", "Modified", FieldType.DateTime)
        };

        internal ListCollection(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override IEnumerable<List> Items() => StubStore.ListDirs(Locate()).Select(d => new List(Context, () => d));

        private List Find(Func<XElement, bool> match, string what) => new List(Context, () =>
        {
            var web = Locate();
            return StubStore.ListDirs(web).FirstOrDefault(d => match(StubStore.Load(Path.Combine(d, StubStore.ListFile))))
                ?? throw new ServerException($"List '{what}' does not exist at site with URL '{Context.UrlOf(web)}'.", "System.ArgumentException");
        });

        public List GetByTitle(string title) =>
            Find(l => string.Equals((string)l.Attribute("Title"), title, StringComparison.OrdinalIgnoreCase), title);

        public List GetById(Guid id) => Find(l => (Guid)l.Attribute("Id") == id, id.ToString());

        public List Add(ListCreationInformation parameters)
        {
            var isLibrary = parameters.TemplateType == (int)ListTemplateType.DocumentLibrary;
            var leaf = string.IsNullOrEmpty(parameters.Url) ? new string(parameters.Title.Where(char.IsLetterOrDigit).ToArray()) : parameters.Url.Trim('/');
            var webLocate = Locate;
            string Dir() => isLibrary || leaf.Contains("/") ? Path.Combine(webLocate(), leaf) : Path.Combine(webLocate(), "Lists", leaf);
            Context.Enqueue(() =>
            {
                var web = webLocate();
                if (StubStore.ListDirs(web).Any(d => string.Equals((string)StubStore.Load(Path.Combine(d, StubStore.ListFile)).Attribute("Title"), parameters.Title, StringComparison.OrdinalIgnoreCase))
                    || System.IO.File.Exists(Path.Combine(Dir(), StubStore.ListFile)))
                    throw new ServerException("A list, survey, discussion board, or document library with the specified title already exists in this Web site.  Please choose another title.");
                // Only the document library template is told apart; every other TemplateType is
                // laid out as a generic list, and TemplateFeatureId is never read, unlike
                // SharePoint, which builds the list from the template and feature given.
                var list = new XElement("list", new XAttribute("Id", Guid.NewGuid()), new XAttribute("Title", parameters.Title),
                    new XAttribute("Description", parameters.Description ?? ""), new XAttribute("BaseTemplate", parameters.TemplateType),
                    new XAttribute("OnQuickLaunch", parameters.QuickLaunchOption == QuickLaunchOptions.On), new XAttribute("NextId", 1),
                    BuiltInFields.Select(f => new XElement("field", new XAttribute("Id", Guid.NewGuid()), new XAttribute("InternalName", f.Name), new XAttribute("Title", f.Title), new XAttribute("Type", f.Type))),
                    new XElement("contentType", new XAttribute("Id", (isLibrary ? "0x0101" : "0x0100") + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant()), new XAttribute("Name", isLibrary ? "Document" : "Item")),
                    new XElement("contentType", new XAttribute("Id", "0x012000" + Guid.NewGuid().ToString("N").ToUpperInvariant()), new XAttribute("Name", "Folder")));
                StubStore.Save(list, Path.Combine(Dir(), StubStore.ListFile));
            });
            return new List(Context, () => System.IO.File.Exists(Path.Combine(Dir(), StubStore.ListFile)) ? Dir()
                : throw new ServerException($"List '{parameters.Title}' does not exist.", "System.ArgumentException"));
        }
    }

    public partial class List : ClientObject
    {
        internal List(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override string MetaFile => Path.Combine(Locate(), StubStore.ListFile);

        public Guid Id => Get<Guid>("Id");
        public string Title { get => Get<string>("Title"); set => Set("Title", value); }
        public string Description { get => Get<string>("Description"); set => Set("Description", value); }
        public int BaseTemplate => Get<int>("BaseTemplate");
        public bool ForceCheckout { get => Get<bool>("ForceCheckout"); set => Set("ForceCheckout", value); }
        public bool EnableVersioning { get => Get<bool>("EnableVersioning"); set => Set("EnableVersioning", value); }
        public bool EnableMinorVersions { get => Get<bool>("EnableMinorVersions"); set => Set("EnableMinorVersions", value); }
        public bool OnQuickLaunch { get => Get<bool>("OnQuickLaunch"); set => Set("OnQuickLaunch", value); }

        public string DefaultViewUrl => Context.ServerRelativeOf(Locate()) +
            (BaseTemplate == (int)ListTemplateType.DocumentLibrary ? "/Forms/AllItems.aspx" : "/AllItems.aspx");

        public Folder RootFolder => new Folder(Context, Locate);
        public FieldCollection Fields => new FieldCollection(Context, Locate);
        public ContentTypeCollection ContentTypes => new ContentTypeCollection(Context, Locate);

        public void Update() => QueueUpdate();

        public ListItem GetItemById(int id) => new ListItem(Context, () =>
            Directory.GetFiles(Locate(), "*.xml", SearchOption.AllDirectories)
                .Where(f => Path.GetFileName(f) == StubStore.ItemFile || Path.GetFileName(Path.GetDirectoryName(f)) == StubStore.ItemsDir)
                .FirstOrDefault(f => Equals(StubStore.GetValue(StubStore.Load(f), "ID"), id))
            ?? throw new ServerException("Item does not exist. It may have been deleted by another user.", "System.ArgumentException"));
    }

    public partial class ListCreationInformation
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public int TemplateType { get; set; }
        public Guid TemplateFeatureId { get; set; }
        public QuickLaunchOptions QuickLaunchOption { get; set; }
    }

    /// <summary>A field of a list, kept as a "field" element of the list's _list.xml.</summary>
    public partial class Field : ClientObject
    {
        internal Field(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        private string ListDir => Path.GetDirectoryName(Locate());
        private string Name => Path.GetFileName(Locate());

        internal override string MetaFile => Path.Combine(ListDir, StubStore.ListFile);
        internal override XElement Element => StubStore.Load(MetaFile).Elements("field").First(f => (string)f.Attribute("InternalName") == Name);

        internal override void WriteAttributes(IEnumerable<KeyValuePair<string, object>> values)
        {
            var list = StubStore.Load(MetaFile);
            var field = list.Elements("field").First(f => (string)f.Attribute("InternalName") == Name);
            foreach (var value in values) field.SetAttributeValue(value.Key, value.Value);
            StubStore.Save(list, MetaFile);
        }

        public Guid Id => Get<Guid>("Id");
        public string InternalName => Get<string>("InternalName");
        public string Title => Get<string>("Title");
        public FieldType FieldTypeKind => Get<FieldType>("Type");
        public string TypeAsString => FieldTypeKind.ToString();
        public string DefaultValue { get => Get<string>("DefaultValue"); set => Set("DefaultValue", value); }

        public void Update() => QueueUpdate();
    }

    public partial class FieldCalculated : Field
    {
        internal FieldCalculated(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        /// <summary>
        /// The formula is only stored as an attribute: item values of a calculated column are not
        /// computed from it here, as SharePoint computes them.
        /// </summary>
        public string Formula { get => Get<string>("Formula"); set => Set("Formula", value); }
    }

    public partial class FieldText : Field
    {
        internal FieldText(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }
    }

    public partial class FieldCollection : ClientObjectCollection<Field>
    {
        internal FieldCollection(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        /// <summary>
        /// Every field comes back as a plain Field, so a cast to FieldCalculated or FieldText
        /// fails; CSOM builds the derived type for each field.
        /// </summary>
        internal override IEnumerable<Field> Items()
        {
            var listDir = Locate();
            return StubStore.Load(Path.Combine(listDir, StubStore.ListFile)).Elements("field")
                .Select(f => Path.Combine(listDir, (string)f.Attribute("InternalName")))
                .Select(p => new Field(Context, () => p));
        }

        public Field GetByInternalNameOrTitle(string name) => new Field(Context, () =>
        {
            var listDir = Locate();
            var field = StubStore.Load(Path.Combine(listDir, StubStore.ListFile)).Elements("field")
                .FirstOrDefault(f => (string)f.Attribute("InternalName") == name || (string)f.Attribute("Title") == name)
                ?? throw new ServerException($"Column '{name}' does not exist. It may have been deleted by another user.", "System.ArgumentException");
            return Path.Combine(listDir, (string)field.Attribute("InternalName"));
        });

        public Field GetByTitle(string title) => GetByInternalNameOrTitle(title);

        /// <summary>Queues a field from its schema (Type, Name or StaticName, DisplayName, Default, Formula).</summary>
        public Field AddFieldAsXml(string schemaXml, bool addToDefaultView, AddFieldOptions options)
        {
            // addToDefaultView and options are never read here, so the field is added to no view
            // or content type. The Name, StaticName or DisplayName is used as the internal name
            // exactly as given, and a Type outside FieldType falls back to Text.
            var schema = XElement.Parse(schemaXml);
            var name = (string)schema.Attribute("Name") ?? (string)schema.Attribute("StaticName") ?? (string)schema.Attribute("DisplayName");
            var listLocate = Locate;
            Context.Enqueue(() =>
            {
                var file = Path.Combine(listLocate(), StubStore.ListFile);
                var list = StubStore.Load(file);
                if (list.Elements("field").Any(f => (string)f.Attribute("InternalName") == name))
                    throw new ServerException($"A duplicate field name \"{name}\" was found.");
                list.Add(new XElement("field", new XAttribute("Id", (Guid?)schema.Attribute("ID") ?? Guid.NewGuid()), new XAttribute("InternalName", name),
                    new XAttribute("Title", (string)schema.Attribute("DisplayName") ?? name),
                    new XAttribute("Type", Enum.TryParse<FieldType>((string)schema.Attribute("Type"), true, out var type) ? type : FieldType.Text),
                    new XAttribute("DefaultValue", (string)schema.Element("Default") ?? ""), new XAttribute("Formula", (string)schema.Element("Formula") ?? "")));
                StubStore.Save(list, file);
            });
            return new Field(Context, () => Path.Combine(listLocate(), name));
        }
    }

    /// <summary>A content type of a list, kept as a "contentType" element of the list's _list.xml.</summary>
    public partial class ContentType : ClientObject
    {
        internal ContentType(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override string MetaFile => Path.Combine(Path.GetDirectoryName(Locate()), StubStore.ListFile);
        internal override XElement Element => StubStore.Load(MetaFile).Elements("contentType")
            .FirstOrDefault(c => (string)c.Attribute("Id") == Path.GetFileName(Locate()))
            ?? throw new ServerException("The content type does not exist in the list.", "System.ArgumentException");

        internal override void Ensure(bool existsOnly) => _ = Element;

        public ContentTypeId Id => new ContentTypeId(Get<string>("Id"));
        public string Name => Get<string>("Name");
    }

    public partial class ContentTypeCollection : ClientObjectCollection<ContentType>
    {
        internal ContentTypeCollection(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override IEnumerable<ContentType> Items()
        {
            var listDir = Locate();
            return StubStore.Load(Path.Combine(listDir, StubStore.ListFile)).Elements("contentType")
                .Select(c => Path.Combine(listDir, (string)c.Attribute("Id")))
                .Select(p => new ContentType(Context, () => p));
        }
    }

    public sealed partial class ContentTypeId
    {
        public ContentTypeId(string id)
        {
            StringValue = id;
        }

        public string StringValue { get; }
        public override string ToString() => StringValue;
    }

    public enum AddFieldOptions { DefaultValue = 0, AddToDefaultContentType = 1, AddToNoContentType = 2, AddToAllContentTypes = 4, AddFieldInternalNameHint = 8, AddFieldToDefaultView = 16, AddFieldCheckDisplayName = 32 }

    public enum QuickLaunchOptions { Off = 0, On = 1, DefaultValue = 2 }

    public enum CheckinType { MinorCheckIn = 0, MajorCheckIn = 1, OverwriteCheckIn = 2 }

    public enum FileLevel { Published = 1, Draft = 2, Checkout = 255 }

    /// <summary>
    /// Only two members of the real template enum are defined here.
    /// </summary>
    public enum ListTemplateType { GenericList = 100, DocumentLibrary = 101 }

    public enum FieldType
    {
        Invalid = 0, Integer = 1, Text = 2, Note = 3, DateTime = 4, Counter = 5, Choice = 6, Lookup = 7, Boolean = 8,
        Number = 9, Currency = 10, URL = 11, Computed = 12, Threading = 13, Guid = 14, MultiChoice = 15, GridChoice = 16,
        Calculated = 17, File = 18, Attachments = 19, User = 20, ContentTypeId = 25
    }
}
