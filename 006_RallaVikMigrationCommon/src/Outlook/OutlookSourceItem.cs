/*
 * Presents a single Outlook mail or document item as a file in the migration source tree. Its file
 * name follows the migration settings: the subject, a legacy sender/time/subject form, or a
 * configurable format filled from the item's properties. The subject is used whenever the required
 * properties are missing. GetData reopens the live item through COM and saves it, or its first
 * attachment, to a temporary file. It returns a read stream that deletes that file when closed.
 * The item has no children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.Utilities;
using Microsoft.Office.Interop.Outlook;
using PnP.Framework.Utilities;

namespace RallaVik.Migration.Common.Outlook
{
    public class OutlookSourceItem : SourceItem, IOutlookSourceItem
    {
        private readonly OutlookItem _Item;
        private readonly IMigrationSource _Source;
        private ISourceItem _Parent;
        private IEnumerable<ISourceItem> _Items;
        private string _Path;
        private int? _SourceRelativeDepth;

        public Dictionary<string, object> Properties { get; private set; }

        public bool IsRoot { get; private set; }
        public bool IsFile { get; private set; } = true;
        public bool IsEmail { get; private set; } = true;

        public OutlookSourceItem(IMigrationSource source, OutlookItem item)
        {
            _Source = source;
            _Item = item;

            // Copies the properties with case-insensitive keys. Source keys that differ only in
            // case make this constructor throw ArgumentException.
            Properties = new Dictionary<string, object>(item.Properties, StringComparer.OrdinalIgnoreCase);
        }

        public OutlookSourceItem(OutlookSourceFolder parent, OutlookItem item) : this(parent.Source, item)
        {
            _Parent = parent;
        }

        public static OutlookSourceItem CreateRoot(IMigrationSource source, OutlookItem item)
        {
            return new OutlookSourceItem(source, item) { IsRoot = true };
        }

        /// <summary>
        /// Worked out again on each read; only Path keeps a cached copy.
        /// </summary>
        public string Name => GetName();

        public DateTime Created => _Item.CreationTime;

        public DateTime Modified => DateTime.MinValue;

        /// <summary>
        /// Example: parent path \Mailbox\Inbox and name Hello.msg give \Mailbox\Inbox\Hello.msg.
        /// </summary>
        public string Path => _Path ?? (_Path = _Item.ParentPath + OutlookStoreSource.FolderPathSeparator + Name);

        public string[] PathSegments => OutlookStoreSource.GetFolderPathSegments(Path);

        public int SourceRelativeDepth => _SourceRelativeDepth ?? (_SourceRelativeDepth = PathSegments.Length - _Source.RootDepth).Value;

        public long Size => _Item.Size;
        public string EntryId => _Item.EntryId;
        public string StoreId => _Item.StoreId;
        public string ParentEntryId => _Item.ParentEntryId;

        /// <summary>
        /// Decision order: document items, or standardisation turned off, use the subject. A legacy
        /// flag or empty format uses the legacy name when SenderName and ClientSubmitTime exist.
        /// Otherwise the format also needs Subject. Any missing property falls back to the subject.
        /// </summary>
        private string GetName()
        {
            if (_Item.IsDocumentItem || !_Source.Settings.StandardizeMessageFileNames)
                return GetNameFromSubject();

            if (_Source.Settings.UseLegacyEmailFileNameFormat || string.IsNullOrWhiteSpace(_Source.Settings.EmailFileNameFormat))
            {
                if (!HasPropertiesForLegacyEmailName())
                    return GetNameFromSubject();

                // The .msg extension is added before invalid file-name and URL characters are
                // stripped.
                return
                    PathUtility.StripInvalidFileNameChars(this.GetLegacyEmailName(
                        Properties["SenderName"].ToString(),
                        (DateTime)Properties["ClientSubmitTime"],
                        _Item.Subject) + ".msg").StripInvalidUrlChars();
            }

            if (!HasPropertiesForEmailFileNameFormatting())
                return GetNameFromSubject();

            return SharePoint.Utilities.EmailFileNameUtility.GetFormattedFileNameFromEmailProperties(_Source.Settings.EmailFileNameFormat, Properties) + ".msg";
        }

        private string GetNameFromSubject()
        {
            var subject = PathUtility.StripInvalidFileNameChars(_Item.Subject).StripInvalidUrlChars();
            // Only mail items get .msg added; document items keep the cleaned subject as is.
            return _Item.IsDocumentItem
                ? subject
                : subject + ".msg";
        }

        public Stream GetData()
        {
            using (var scope = new ComObjectScope())
            {
                var app = scope.Track(OutlookStoreSource.GetOutlookApplication());
                var session = scope.Track(app.Session);
                dynamic item = scope.Track(session.GetItemFromID(_Item.EntryId, _Item.StoreId));

                // A random name in the temp folder keeps concurrent exports from colliding.
                var tempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

                if (_Item.IsDocumentItem)
                {
                    var attachments = (Attachments)scope.Track<Attachments>(item.Attachments);
                    if (attachments.Count == 0)
                        throw new MigrationException("DocumentItem does not have any attachments.");

                    // COM collections are 1-based, so index 1 is the first attachment; any others
                    // are ignored.
                    var attachment = scope.Track(attachments[1]);
                    attachment.SaveAsFile(tempFile);
                }
                else
                {
                    // Mail is written as a Unicode MSG file.
                    item.SaveAs(tempFile, OlSaveAsType.olMSGUnicode);
                }

                // FileShare.None and DeleteOnClose mean the caller must dispose the stream, which
                // removes the temp file. The COM objects are released when the scope ends, after
                // the file is opened.
                return new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose);
            }
        }

        public ISourceItem Parent => _Parent ?? (_Parent = OutlookStoreSource.GetParentSourceItem(this));

        public IMigrationSource Source => _Source;

        public bool IsZip => false;

        /// <summary>
        /// An item never has children; an empty list is created on first read.
        /// </summary>
        public override IEnumerable<ISourceItem> Items => _Items ?? (_Items = new List<ISourceItem>());

        public void ClearItems() => _Items = null;

        /// <summary>
        /// ClientSubmitTime must already be a DateTime because GetName casts it directly.
        /// </summary>
        private bool HasPropertiesForLegacyEmailName() =>
            Properties.ContainsKey("SenderName") &&
            Properties["SenderName"] != null &&
            Properties.ContainsKey("ClientSubmitTime") &&
            Properties["ClientSubmitTime"] is DateTime;

        private bool HasPropertiesForEmailFileNameFormatting() => HasPropertiesForLegacyEmailName() &&
                                Properties.ContainsKey("Subject") &&
                                Properties["Subject"] != null;
    }
}
