/*
 * Migration source over a folder tree in an Outlook store. The constructor reads settings from the
 * package, takes the root depth from the source path's segment count, and resolves the root folder
 * through COM. Static helpers attach to or start Outlook, split folder paths, and run COM lookups
 * inside a ComObjectScope, returning null on any failure. The folder and item wrappers call back
 * here for parent lookup, path splitting and the Outlook application.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using RallaVik.Migration.Common.Model;
using Microsoft.Office.Interop.Outlook;

namespace RallaVik.Migration.Common.Outlook
{
    public class OutlookStoreSource : IMigrationSource
    {
        public const char FolderPathSeparator = '\\';

        public string RootPath { get; private set; }
        public int RootDepth { get; private set; }
        public ISourceItem RootItem { get; private set; }
        public bool IgnoreHiddenItems { get; private set; }
        public bool ExtractZipFiles { get; private set; }
        public MigrationSettings Settings { get; private set; }

        public MigrationSourceType SourceType => MigrationSourceType.OutlookStore;

        public OutlookStoreSource(Package package)
        {
            Settings = MigrationSettings.FromPackage(package);
            IgnoreHiddenItems = package.IgnoreHiddenSourceItems;
            ExtractZipFiles = package.ExtractZipFiles;

            RootPath = package.SourcePath;

            var rootPathSegments = GetFolderPathSegments(RootPath);
            // Example: \\Mailbox\Inbox splits into an empty segment, Mailbox and Inbox, so
            // RootDepth is 3.
            RootDepth = rootPathSegments.Length;

            // Counts are fetched only when item discovery is on, which is what
            // OutlookSourceFolder's empty-folder shortcut relies on.
            var folder = GetFolder(package.SourcePath, !Settings.SkipItemDiscovery);
            RootItem = OutlookSourceFolder.CreateRoot(this, folder);
        }

        public static IOutlookSourceItem GetParentSourceItem(IOutlookSourceItem sourceItem)
        {
            if (string.IsNullOrWhiteSpace(sourceItem.ParentEntryId))
                return null;

            return GetSourceItem((scope, session) =>
            {
                var outlookFolder = (Folder)session.GetFolderFromID(sourceItem.ParentEntryId, sourceItem.StoreId);
                var folder = scope.Track(outlookFolder);
                // The parent is built without counts and without its own parent, so walking
                // further up repeats this lookup one level at a time.
                return new OutlookSourceFolder(sourceItem.Source, OutlookFolder.FromFolder(folder, false));
            });
        }

        public string GetParentPath(string path)
        {
            // Trailing separators are trimmed first. Example: \\Mailbox\Inbox\Sub gives
            // \\Mailbox\Inbox, and \\Mailbox, with two segments, gives null.
            var split = path.TrimEnd(FolderPathSeparator);

            if (GetFolderPathSegments(split).Length <= 2)
                return null;

            return split.Substring(0, split.LastIndexOf(FolderPathSeparator));
        }

        public ISourceItem GetSourceItem(string path, bool isFile)
        {
            if (isFile)
            {
                // For files, the last path segment is the item's entry ID. The store ID comes from
                // the root folder and is null if the root is not an OutlookSourceFolder.
                var lastFolderSplit = path.LastIndexOf(FolderPathSeparator);
                var entryId = path.Substring(lastFolderSplit + 1);

                return GetSourceItem((scope, session) =>
                {
                    var storeId = (RootItem as OutlookSourceFolder)?.StoreId;
                    object item = scope.Track(session.GetItemFromID(entryId, storeId));
                    return new OutlookSourceItem(this, OutlookItem.FromItem(item, storeId));
                });
            }
            
            var folder = GetFolder(path, false);
            return new OutlookSourceFolder(this, folder);
        }

        public static string[] GetFolderPathSegments(string folderPath)
        {
            // A leading double backslash is cut to one, so the store prefix adds a single empty
            // segment. This keeps RootDepth and item depths consistent.
            return folderPath.StartsWith("\\\\") ? folderPath.Remove(0, 1).Split(FolderPathSeparator) : folderPath.Split(FolderPathSeparator);
        }

        public static Application GetOutlookApplication()
        {
            try
            {
                // Attaches to a running Outlook instance if one is registered.
                return Marshal.GetActiveObject("Outlook.Application") as Application;
            }
            catch
            {
                // No running Outlook to attach to (or no COM, as under Mono): start one.
                return new Application();
            }
        }

        private static OutlookFolder GetFolder(string folderPath, bool fetchCounts)
        {
            using (var scope = new ComObjectScope())
            {
                var app = scope.Track(GetOutlookApplication());

                try
                {
                    // Both leading backslashes go here because the first name must match a
                    // top-level folder in session.Folders.
                    if (folderPath.StartsWith("\\\\"))
                        folderPath = folderPath.Remove(0, 2);

                    // Each name is URL-decoded, so Sent%20Items matches Sent Items.
                    var folderNames = folderPath.Split(FolderPathSeparator).Select(WebUtility.UrlDecode).ToArray();

                    var session = scope.Track(app.Session);
                    var nameSpace = scope.Track(session.Folders);
                    var folder = scope.Track(nameSpace[folderNames[0]] as Folder);

                    if (folder != null)
                    {
                        // GetUpperBound(0) is Length - 1, so this walks every name after the
                        // top-level one. A missing name returns null.
                        for (int i = 1; i <= folderNames.GetUpperBound(0); i++)
                        {
                            var folders = scope.Track(folder.Folders);
                            folder = scope.Track(folders[folderNames[i]] as Folder);
                            if (folder == null)
                                return null;
                        }
                    }

                    return OutlookFolder.FromFolder(folder, fetchCounts);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs the lookup with a shared scope whose COM objects are released once func returns.
        /// Any exception, including one from func, gives null.
        /// </summary>
        private static IOutlookSourceItem GetSourceItem(Func<ComObjectScope, NameSpace, IOutlookSourceItem> func)
        {
            try
            {
                using (var scope = new ComObjectScope())
                {
                    var app = scope.Track(GetOutlookApplication());
                    var session = scope.Track(app.Session);
                    return func(scope, session);
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
