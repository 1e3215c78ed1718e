// Stand-in for the CSOM Folder, File, ListItem and their collections, and DocumentSet.Create
// (Microsoft.SharePoint.Client, Microsoft.SharePoint.Client.DocumentManagement), over the
// on-disk tenant of StubStore: a folder is a directory, a file keeps its bytes on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public partial class Folder : ClientObject
    {
        internal Folder(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        public string Name => Path.GetFileName(Locate());
        public string ServerRelativeUrl => Context.ServerRelativeOf(Locate());
        public bool Exists
        {
            get { try { return Directory.Exists(Locate()); } catch (ServerException) { return false; } }
        }

        public FolderCollection Folders => new FolderCollection(Context, Locate);
        public FileCollection Files => new FileCollection(Context, Locate);
        public ListItem ListItemAllFields => new ListItem(Context, () => Path.Combine(Locate(), StubStore.ItemFile));

        internal override void Ensure(bool existsOnly)
        {
            if (!existsOnly) Locate();
        }
    }

    public partial class FolderCollection : ClientObjectCollection<Folder>
    {
        internal FolderCollection(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override IEnumerable<Folder> Items() => Directory.GetDirectories(Locate())
            .Where(d => !StubStore.IsMeta(Path.GetFileName(d)) && !System.IO.File.Exists(Path.Combine(d, StubStore.WebFile)))
            .Select(d => new Folder(Context, () => d));

        /// <summary>Queues a new folder (and its list item inside a list); an existing one is kept.</summary>
        public Folder Add(string url)
        {
            var parentLocate = Locate;
            string Dir() => Path.Combine(parentLocate(), url.Trim('/'));
            Context.Enqueue(() => CreateFolder(Dir(), "0x0120"));
            return new Folder(Context, Dir);
        }

        internal static void CreateFolder(string dir, string contentTypePrefix)
        {
            if (Directory.Exists(dir)) return;
            Directory.CreateDirectory(dir);
            var listDir = StubStore.ListDirOf(dir);
            if (listDir != null)
                StubStore.Save(StubStore.NewItem(listDir, StubStore.ContentTypeIdOf(listDir, contentTypePrefix)), Path.Combine(dir, StubStore.ItemFile));
        }
    }

    public partial class File : ClientObject
    {
        internal File(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }
        internal File(ClientRuntimeContext context, string path) : base(context, () => path) { }

        internal override string MetaFile => StubStore.ItemFileOf(Locate());
        private XElement ItemXml => StubStore.Load(MetaFile);

        public string Name => Path.GetFileName(Locate());
        public string ServerRelativeUrl => Context.ServerRelativeOf(Locate());
        public bool Exists => System.IO.File.Exists(Locate());
        public DateTime TimeLastModified => ((DateTime?)StubStore.GetValue(ItemXml, "Modified") ?? System.IO.File.GetLastWriteTimeUtc(Locate())).ToUniversalTime();
        public FileLevel Level => (FileLevel)((int?)ItemXml?.Attribute("Level") ?? (int)FileLevel.Published);
        public ListItem ListItemAllFields => new ListItem(Context, () => MetaFile);

        internal override void Ensure(bool existsOnly)
        {
            if (!existsOnly && !Exists)
                throw new ServerException($"File Not Found. '{ServerRelativeUrl}'", "System.IO.FileNotFoundException");
        }

        private void SetLevel(FileLevel level) => Context.Enqueue(() =>
        {
            Ensure(false);
            var item = ItemXml;
            item.SetAttributeValue("Level", (int)level);
            StubStore.Save(item, MetaFile);
        });

        public void CheckOut() => SetLevel(FileLevel.Checkout);
        /// <summary>
        /// The comment is ignored, and the file's current level is not checked, so a file that is
        /// not checked out is checked in here without error; SharePoint refuses to check in a file
        /// that is not checked out and keeps the check-in comment.
        /// </summary>
        public void CheckIn(string comment, CheckinType checkInType) => SetLevel(checkInType == CheckinType.MinorCheckIn ? FileLevel.Draft : FileLevel.Published);
        public void Publish(string comment) => SetLevel(FileLevel.Published);

        /// <summary>Writes the bytes (and a new list item, or a new Modified stamp on the old one).</summary>
        internal static void Write(string path, byte[] bytes, bool overwrite)
        {
            var exists = System.IO.File.Exists(path);
            if (exists && !overwrite)
                throw new ServerException($"A file with the name {Path.GetFileName(path)} already exists.", "Microsoft.SharePoint.SPFileAlreadyExistsException");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllBytes(path, bytes);
            var itemFile = StubStore.ItemFileOf(path);
            var listDir = StubStore.ListDirOf(Path.GetDirectoryName(path));
            if (listDir == null) return;
            var item = exists ? StubStore.Load(itemFile) : StubStore.NewItem(listDir, StubStore.ContentTypeIdOf(listDir, "0x0101"));
            StubStore.SetValue(item, "Modified", DateTime.UtcNow);
            StubStore.Save(item, itemFile);
        }
    }

    public partial class FileCollection : ClientObjectCollection<File>
    {
        internal FileCollection(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override IEnumerable<File> Items() => Directory.GetFiles(Locate())
            .Where(f => !StubStore.IsMeta(Path.GetFileName(f)))
            .Select(f => new File(Context, f));

        public File Add(FileCreationInformation parameters)
        {
            var folderLocate = Locate;
            string FilePath() => Path.Combine(folderLocate(), parameters.Url.Trim('/'));
            var content = parameters.Content;
            if (content == null)
            {
                var buffer = new MemoryStream();
                parameters.ContentStream.CopyTo(buffer);
                content = buffer.ToArray();
            }
            Context.Enqueue(() => File.Write(FilePath(), content, parameters.Overwrite));
            return new File(Context, FilePath);
        }
    }

    public partial class FileCreationInformation
    {
        public string Url { get; set; }
        public byte[] Content { get; set; }
        public Stream ContentStream { get; set; }
        public bool Overwrite { get; set; }
    }

    /// <summary>The item of a file or folder; its values are kept in the item's XML file.</summary>
    public partial class ListItem : ClientObject
    {
        internal ListItem(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override string MetaFile => Locate();

        private XElement ItemXml => StubStore.Load(MetaFile)
            ?? throw new ServerException("Item does not exist. It may have been deleted by another user.", "System.ArgumentException");

        private string ContentPath => Path.GetFileName(MetaFile) == StubStore.ItemFile
            ? Path.GetDirectoryName(MetaFile)
            : Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(MetaFile)), Path.GetFileNameWithoutExtension(MetaFile));

        internal override void Ensure(bool existsOnly) => _ = ItemXml;

        public int Id => (int)StubStore.GetValue(ItemXml, "ID");

        public List ParentList => new List(Context, () => StubStore.ListDirOf(ContentPath)
            ?? throw new ServerException("The item is not in a list.", "System.ArgumentException"));

        public object this[string fieldName]
        {
            get
            {
                if (Pending.TryGetValue(fieldName, out var pending)) return pending;
                switch (fieldName)
                {
                    case "FileLeafRef": return Path.GetFileName(ContentPath);
                    case "FileRef": return Context.ServerRelativeOf(ContentPath);
                    default: return StubStore.GetValue(ItemXml, fieldName);
                }
            }
            set => Pending[fieldName] = value;
        }

        public FieldStringValues FieldValuesAsText => new FieldStringValues(Context, Locate);

        public ContentType ContentType => new ContentType(Context, () =>
            Path.Combine(StubStore.ListDirOf(ContentPath), (string)StubStore.GetValue(ItemXml, "ContentTypeId")));

        public void Update() => QueueUpdate();

        /// <summary>Writes the values without a new version (the stand-in keeps no versions).</summary>
        public void UpdateOverwriteVersion() => QueueUpdate();

        /// <summary>Refuses the whole update, as SharePoint does, when it names a column the list lacks.</summary>
        internal override void WriteAttributes(IEnumerable<KeyValuePair<string, object>> values)
        {
            var fields = StubStore.Load(Path.Combine(StubStore.ListDirOf(ContentPath), StubStore.ListFile)).Elements("field")
                .Select(f => (string)f.Attribute("InternalName")).ToList();
            var unknown = values.FirstOrDefault(v => !fields.Contains(v.Key)).Key;
            if (unknown != null)
                throw new ServerException($"Column '{unknown}' does not exist. It may have been deleted by another user.", "System.ArgumentException");
            var item = ItemXml;
            var modifiedSet = false;
            foreach (var value in values)
            {
                StubStore.SetValue(item, value.Key, value.Value);
                modifiedSet |= value.Key == "Modified";
            }
            if (!modifiedSet) StubStore.SetValue(item, "Modified", DateTime.UtcNow);
            StubStore.Save(item, MetaFile);
        }
    }

    public partial class FieldStringValues : ClientObject
    {
        internal FieldStringValues(ClientRuntimeContext context, Func<string> locate) : base(context, locate) { }

        internal override void Ensure(bool existsOnly) => _ = FieldValues;

        /// <summary>
        /// Each stored DateTime is rendered in this machine's local time and current culture with
        /// the "g" format, whereas SharePoint formats dates by the site's regional settings.
        /// </summary>
        public Dictionary<string, string> FieldValues => StubStore.Load(Locate()).Elements("v")
            .ToDictionary(v => (string)v.Attribute("n"), v => StubStore.GetValue(v.Parent, (string)v.Attribute("n")) is DateTime d ? d.ToLocalTime().ToString("g") : v.Value);

        public string this[string fieldName] => FieldValues.TryGetValue(fieldName, out var value) ? value : null;
    }
}

namespace Microsoft.SharePoint.Client.DocumentSet
{
    public static partial class DocumentSet
    {
        /// <summary>Queues a document set (a folder of the given content type) and gives back its URL.</summary>
        public static ClientResult<string> Create(ClientRuntimeContext context, Folder parentFolder, string name, ContentTypeId ctid)
        {
            var result = new ClientResult<string>();
            context.Enqueue(() =>
            {
                var dir = Path.Combine(parentFolder.Locate(), name);
                if (Directory.Exists(dir))
                    throw new ServerException($"A document, folder or document set with the name '{name}' already exists.");
                FolderCollection.CreateFolder(dir, ctid.StringValue);
                result.Value = context.UrlOf(dir);
            });
            return result;
        }
    }
}
