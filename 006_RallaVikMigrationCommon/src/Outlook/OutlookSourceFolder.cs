/*
 * Presents one Outlook folder as a node in the migration source tree, working through Outlook COM
 * objects held in ComObjectScope. Children are produced lazily: mail and document items come
 * first, then subfolders. Each one is wrapped as it is read, and any that fail become
 * NullSourceItem placeholders so the walk goes on. A full enumeration through Items caches its
 * results only once it reaches the end, and ClearItems discards that cache. Path, depth and parent
 * are worked out on first use and kept. GetItemCount adds up the counts stored on OutlookFolder
 * and can recurse through subfolders only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;

namespace RallaVik.Migration.Common.Outlook
{
    public class OutlookSourceFolder : SourceItem, IOutlookSourceItem
    {
        private readonly OutlookFolder _Folder;
        private readonly IMigrationSource _Source;
        private ISourceItem _Parent;
        private string _Path;
        /// <summary>
        /// Cached result of SourceRelativeDepth; null until first read.
        /// </summary>
        private int? _SourceRelativeDepth;
        /// <summary>
        /// Children cache; set only when an enumeration started from Items runs to completion.
        /// </summary>
        private IEnumerable<ISourceItem> _Items;

        public bool IsFile { get; private set; }
        public bool IsZip { get; private set; }
        public bool IsEmail { get; private set; }
        public bool IsRoot { get; private set; }
        public Dictionary<string, object> Properties { get; private set; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public OutlookSourceFolder(IMigrationSource source, OutlookFolder folder)
        {
            _Source = source;
            _Folder = folder;
        }

        /// <summary>
        /// A child built here gets its parent directly, so Parent never needs a COM lookup for it.
        /// </summary>
        public OutlookSourceFolder(OutlookSourceFolder parent, OutlookFolder folder) :this(parent.Source, folder)
        {
            _Parent = parent;
        }

        public static OutlookSourceFolder CreateRoot(IMigrationSource source, OutlookFolder folder)
        {
            return new OutlookSourceFolder(source, folder) {IsRoot = true};
        }

        public string Name => _Folder.Name;
        /// <summary>
        /// Folders carry no dates; both timestamps are DateTime.MinValue.
        /// </summary>
        public DateTime Created => DateTime.MinValue;
        public DateTime Modified => DateTime.MinValue;
        public string Path => _Path ?? (_Path = _Folder.Path);
        public string[] PathSegments => OutlookStoreSource.GetFolderPathSegments(Path);

        /// <summary>
        /// Depth below the source root, counted in path segments. Example: a root of three segments
        /// and a folder path of five segments gives 2, and the root folder itself gives 0.
        /// </summary>
        public int SourceRelativeDepth => _SourceRelativeDepth ?? (_SourceRelativeDepth = PathSegments.Length - _Source.RootDepth).Value;

        public long Size => 0;

        public string EntryId => _Folder.EntryId;
        public string StoreId => _Folder.StoreId;
        public string ParentEntryId => _Folder.ParentEntryId;

        /// <summary>
        /// A folder has no content stream, matching its Size of 0.
        /// </summary>
        public Stream GetData() => null;

        /// <summary>
        /// Falls back to a COM lookup by ParentEntryId. A null result is not stored, so later reads
        /// try the lookup again.
        /// </summary>
        public ISourceItem Parent => _Parent ?? (_Parent = OutlookStoreSource.GetParentSourceItem(this));

        public IMigrationSource Source => _Source;

        public override IEnumerable<ISourceItem> Items
        {
            get
            {
                // A stopped enumeration leaves _Items unset, so the next read starts a fresh COM
                // enumeration.
                return SkipItems
                    ? Enumerable.Empty<ISourceItem>()
                    : (_Items ?? GetItems(false, true));
            }
        }

        private IEnumerable<ISourceItem> GetItems(bool foldersOnly = false, bool cacheItems = false)
        {
            // Counts are real only when discovery fetched them (see fetchCounts passed to
            // FromFolder). Only in that case does zero items and zero folders let us return
            // without touching COM.
            var fetchCounts = !_Source.Settings.SkipItemDiscovery;
            if (fetchCounts && _Folder.ItemCount == 0 && _Folder.FolderCount == 0)
                yield break;

            var itemsCache = cacheItems ? new List<ISourceItem>() : null;

            using (var scope = new ComObjectScope())
            {
                var app = scope.Track(OutlookStoreSource.GetOutlookApplication());
                var nameSpace = scope.Track(app.Session);

                // The live COM folder is looked up again by entry ID and store ID each time this
                // enumeration runs.
                var folder = scope.Track((Folder)nameSpace.GetFolderFromID(_Folder.EntryId, _Folder.StoreId));

                if (!foldersOnly)
                {
                    var items = scope.Track(folder.Items);

                    using (var itemScope = new ComObjectScope())
                    {
                        // Walks the items with GetFirst/GetNext. Each item's COM reference is
                        // released in finally as soon as it is wrapped, before the result is
                        // yielded.
                        object item = itemScope.Track(items.GetFirst());
                        while (item != null)
                        {
                            ISourceItem result;

                            try
                            {
                                result = new OutlookSourceItem(this, OutlookItem.FromItem(item, _Folder.StoreId));
                            }
                            catch (System.Exception e)
                            {
                                // A failed wrap becomes a placeholder so one bad item does not end
                                // the enumeration.
                                result = CreateNullSourceItem(item, e);
                            }
                            finally
                            {
                                itemScope.ReleaseAll();
                            }

                            // The item is added to the cache before it is yielded, so the cache
                            // keeps the same order callers see.
                            itemsCache?.Add(result);

                            yield return result;

                            item = itemScope.Track(items.GetNext());
                        }
                    }
                }

                // Subfolders always come after items; with foldersOnly set, as GetItemCount uses,
                // only this loop runs.
                var folders = scope.Track(folder.Folders);
                using (var itemScope = new ComObjectScope())
                {
                    var subFolder = itemScope.Track(folders.GetFirst() as Folder);
                    while (subFolder != null)
                    {
                        ISourceItem result;

                        try
                        {
                            result = new OutlookSourceFolder(this, OutlookFolder.FromFolder(subFolder, fetchCounts));
                        }
                        catch (System.Exception e)
                        {
                            // The subfolder name is read here, before finally releases the COM
                            // object.
                            result = new NullSourceItem(Source, subFolder.Name, e) { IsFile = false };
                        }
                        finally
                        {
                            itemScope.ReleaseAll();
                        }

                        itemsCache?.Add(result);

                        yield return result;

                        subFolder = itemScope.Track(folders.GetNext() as Folder);
                    }
                }
            }

            // Reached only after both loops finish, so a partial enumeration is never cached.
            if (itemsCache != null)
                _Items = itemsCache;
        }

        private ISourceItem CreateNullSourceItem(object item, System.Exception ex)
        {
            var subject = string.Empty;
            try
            {
                // Reads Subject late-bound because the item's COM type is not known. For a subject
                // of Budget the name is Budget.msg; if the read throws, the name stays empty.
                subject = $"{((dynamic)item).Subject}.msg";
            }
            catch { }

            return new NullSourceItem(Source, subject, ex) { IsFile = true };
        }

        /// <summary>
        /// The next read of Items enumerates through COM again.
        /// </summary>
        public void ClearItems() => _Items = null;

        /// <summary>
        /// Adds this folder's item and subfolder counts to the running tally, reports it, and then,
        /// if recursive, passes the tally on through each subfolder. Example: 10 items and 2
        /// subfolders give 12; a subfolder holding 3 items and no folders brings it to 15.
        /// Cancellation is checked before each subfolder. Any exception returns the partial tally.
        /// </summary>
        public override ulong GetItemCount(ulong tally = 0, bool recursive = false, Action<ulong> countProgressCallback = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                tally += (ulong)_Folder.ItemCount;
                tally += (ulong)_Folder.FolderCount;

                countProgressCallback?.Invoke(tally);

                if (recursive)
                {
                    // Folders only and not cached, so counting does not fill the Items cache.
                    foreach (var item in GetItems(true))
                    {
                        if (cancellationToken.IsCancellationRequested)
                            break;

                        tally = item.GetItemCount(tally, recursive, countProgressCallback, cancellationToken);
                    }
                }
            }
            catch
            {
                // Exception occurred while iterating/reading SourceItems.
                // Return what we have so far and carry on...
            }
            return tally;
        }
    }
}
