// Stand-in for Microsoft.Office.Interop.Outlook (Outlook is a host program): an in-memory store of
// folders and mail items shared by every Application, as one running Outlook is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlSaveAsType
    {
        olMSGUnicode = 9
    }

    public enum OlImportance
    {
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2
    }

    public enum OlSensitivity
    {
        olNormal = 0,
        olPersonal = 1,
        olPrivate = 2,
        olConfidential = 3
    }

    public class Application
    {
        private static readonly NameSpace s_session = new NameSpace();

        public NameSpace Session => s_session;
    }

    public class NameSpace
    {
        public NameSpace() => Folders = new Folders(this, null);

        /// <summary>
        /// The top folders, one per store.
        /// </summary>
        public Folders Folders { get; }

        /// <summary>
        /// entryIDStore is ignored and every store is searched; Outlook uses it to open the store.
        /// </summary>
        public Folder GetFolderFromID(string entryIDFolder, object entryIDStore = null) =>
            AllFolders(Folders).FirstOrDefault(f => f.EntryID == entryIDFolder) ?? throw new ArgumentException("The folder was not found.");

        public object GetItemFromID(string entryIDItem, object entryIDStore = null) =>
            AllFolders(Folders).SelectMany(f => f.Items.List).FirstOrDefault(i => i.EntryID == entryIDItem) ?? throw new ArgumentException("The item was not found.");

        private static IEnumerable<Folder> AllFolders(Folders folders) =>
            folders.List.SelectMany(f => new[] { f }.Concat(AllFolders(f.Folders)));
    }

    public class Folders
    {
        private readonly object _parent;
        private int _next;

        internal Folders(object parent, Folder store)
        {
            _parent = parent;
            Store = store;
        }

        internal Folder Store { get; }

        internal List<Folder> List { get; } = new List<Folder>();

        public int Count => List.Count;

        /// <summary>
        /// Only a name works here: Outlook also takes a 1-based number, which fails on this cast.
        /// </summary>
        public Folder this[object index] => List.FirstOrDefault(f => f.Name == (string)index);

        public Folder GetFirst()
        {
            _next = 0;
            return GetNext();
        }

        public Folder GetNext() => _next < List.Count ? List[_next++] : null;

        public Folder Add(string name, object type = null)
        {
            var folder = new Folder(name, _parent, Store);
            List.Add(folder);
            return folder;
        }
    }

    public class Folder
    {
        internal Folder(string name, object parent, Folder store)
        {
            Name = name;
            Parent = parent;
            StoreID = store?.StoreID ?? Guid.NewGuid().ToString("N");
            FolderPath = parent is Folder folder ? folder.FolderPath + "\\" + name : "\\\\" + name;
            Items = new Items(this);
            Folders = new Folders(this, store ?? this);
        }

        public string StoreID { get; }

        public string EntryID { get; } = Guid.NewGuid().ToString("N");

        public string Name { get; }

        public string FolderPath { get; }

        /// <summary>
        /// The parent folder, or the session for a store's top folder.
        /// </summary>
        public object Parent { get; }

        public Items Items { get; }

        public Folders Folders { get; }
    }

    public class Items
    {
        private readonly Folder _parent;
        private int _next;

        internal Items(Folder parent) => _parent = parent;

        internal List<MailItem> List { get; } = new List<MailItem>();

        public int Count => List.Count;

        public object GetFirst()
        {
            _next = 0;
            return GetNext();
        }

        public object GetNext() => _next < List.Count ? List[_next++] : null;

        /// <summary>
        /// The type is ignored and the item is always a MailItem.
        /// </summary>
        public object Add(object type = null)
        {
            var item = new MailItem(_parent);
            List.Add(item);
            return item;
        }
    }

    public class MailItem
    {
        internal MailItem(Folder parent) => Parent = parent;

        /// <summary>
        /// A new item gets an EntryID at once; in Outlook an unsaved item has none until it is
        /// saved.
        /// </summary>
        public string EntryID { get; } = Guid.NewGuid().ToString("N");

        public object Parent { get; }

        public Attachments Attachments { get; } = new Attachments();

        public string Subject { get; set; }

        public string ConversationTopic { get; set; }

        public string SenderName { get; set; }

        public string SenderEmailAddress { get; set; }

        public string To { get; set; }

        public string CC { get; set; }

        public string BCC { get; set; }

        public string Body { get; set; }

        /// <summary>
        /// CreationTime, SentOn, ReceivedTime and Size can be set here; in Outlook they are
        /// read-only.
        /// </summary>
        public DateTime CreationTime { get; set; } = DateTime.Now;

        public DateTime SentOn { get; set; }

        public DateTime ReceivedTime { get; set; }

        public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;

        public OlSensitivity Sensitivity { get; set; }

        public int Size { get; set; }

        /// <summary>
        /// Writes the item as an Outlook message file (the only type the callers ask for).
        /// </summary>
        public void SaveAs(string path, object type)
        {
            using (var email = new MsgKit.Email(new MsgKit.Sender(SenderEmailAddress, SenderName), Subject))
            {
                foreach (var to in (To ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    email.Recipients.AddTo(to.Trim(), to.Trim());
                foreach (var cc in (CC ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    email.Recipients.AddCc(cc.Trim(), cc.Trim());
                email.SentOn = SentOn.ToUniversalTime();
                email.ReceivedOn = ReceivedTime.ToUniversalTime();
                email.Importance = (MsgKit.Enums.MessageImportance)Importance;
                email.BodyText = Body;
                foreach (var attachment in Attachments.List)
                    email.Attachments.Add(attachment.Source);
                email.Save(path);
            }
        }
    }

    /// <summary>
    /// Only a type test is made on document items.
    /// </summary>
    public class DocumentItem
    {
    }

    public class Attachments
    {
        internal List<Attachment> List { get; } = new List<Attachment>();

        public int Count => List.Count;

        public Attachment this[int index] => List[index - 1];

        public Attachment Add(object source)
        {
            // Only the path is kept and the file is read at save time, whereas Outlook takes the
            // file's content when the attachment is added.
            var attachment = new Attachment((string)source);
            List.Add(attachment);
            return attachment;
        }
    }

    public class Attachment
    {
        internal Attachment(string source) => Source = source;

        internal string Source { get; }

        public void SaveAsFile(string path) => File.Copy(Source, path, true);
    }
}
