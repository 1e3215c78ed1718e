/*
 * Copies a live Outlook folder's identifiers, name and path into a plain snapshot object. It also
 * reads the parent folder's EntryID and, on request, the item and subfolder counts. COM objects
 * pulled out along the way are tracked by a ComObjectScope that is disposed before FromFolder
 * returns.
 */
using Microsoft.Office.Interop.Outlook;

namespace RallaVik.Migration.Common.Outlook
{
    public class OutlookFolder
    {
        public string EntryId { get; private set; }
        public string StoreId { get; private set; }
        public string ParentEntryId { get; private set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public int ItemCount { get; private set; }
        public int FolderCount { get; private set; }

        private OutlookFolder()
        { }

        public static OutlookFolder FromFolder(Folder folder, bool fetchCounts)
        {
            OutlookFolder outlookFolder = new OutlookFolder
            {
                StoreId = folder.StoreID,
                EntryId = folder.EntryID,
                Name = folder.Name,
                Path = folder.FolderPath
            };

            using (ComObjectScope scope = new ComObjectScope())
            {
                // When Parent is not a Folder, the as-cast yields null and ParentEntryId stays
                // null.
                Folder parentFolder = scope.Track(folder.Parent) as Folder;
                if (parentFolder != null)
                {
                    outlookFolder.ParentEntryId = parentFolder.EntryID;
                }

                // With fetchCounts false, ItemCount and FolderCount stay at 0, so a 0 can also
                // mean the counts were never fetched.
                if (fetchCounts)
                {
                    Items items = scope.Track(folder.Items);
                    Folders folders = scope.Track(folder.Folders);
                    outlookFolder.ItemCount = items.Count;
                    outlookFolder.FolderCount = folders.Count;
                }
            }

            return outlookFolder;
        }
    }
}
