/*
 * Presents the entries of a zip archive as a tree of source items. Load reads the entries in
 * sorted order in one pass. Each file is attached to a folder item found or created for its parent
 * path, and folders absent from the archive are made from path prefixes. A case-insensitive
 * dictionary of folder paths keeps each folder unique. Load returns the top-level items; deeper
 * items hang from their folder's child list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace RallaVik.Migration.Common.FileSystem
{
  public class SourceZipFileItem : SourceItem, ISourceItem
  {
    public bool IsFile => _zipEntry != null && _zipEntry.IsDirectory == false;

    public string Name { get; }

    public DateTime Created => _zipEntry?.CreationTime ?? DateTime.MinValue;

    public DateTime Modified => _zipEntry?.LastModified ?? DateTime.MinValue;

    public string Path { get; }

    public string[] PathSegments { get; }

    public int SourceRelativeDepth => _sourceRelativeDepth ?? (int) (_sourceRelativeDepth = (PathSegments.Length - Source.RootDepth));

    public long Size => _zipEntry?.UncompressedSize ?? 0;

    /// <summary>
    /// Folders made only from path prefixes have no entry of their own, so they report minimum
    /// dates and zero size; those at the top of the archive count as roots here.
    /// </summary>
    public bool IsRoot => _zipEntry == null && _parent == null;

    public ISourceItem Parent => _parent;

    public IMigrationSource Source => _sourceZipFile.Source;

    public bool IsZip => SourceFile.IsZipFile(this);

    /// <summary>
    /// Filled once during Load. ClearItems empties it, and nothing here refills it.
    /// </summary>
    public override IEnumerable<ISourceItem> Items => _items;

    public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    private readonly List<ISourceItem> _items = new List<ISourceItem>();

    private int? _sourceRelativeDepth;

    private readonly ZipEntry _zipEntry;

    private readonly SourceFile _sourceZipFile;

    private readonly SourceZipFileItem _parent;

    /// <summary>
    /// Builds the name and a virtual path as if the archive were unpacked beside the zip file. For
    /// C:\data\a.zip and docs/x.txt, Name is x.txt and Path is C:\data\docs\x.txt. relativePath
    /// must hold at least one part that is not a slash; otherwise the Name lookup indexes -1 and
    /// throws.
    /// </summary>
    private SourceZipFileItem(SourceFile sourceZipFile, string relativePath)
    {
      _sourceZipFile = sourceZipFile;
      string[] pathElements = relativePath.TrimEnd('/').Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      Name = pathElements[pathElements.Length - 1];
      Path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_sourceZipFile.Path.OriginalString) ?? string.Empty, string.Join($"{System.IO.Path.DirectorySeparatorChar}", pathElements));
      PathSegments = Path.Split(System.IO.Path.DirectorySeparatorChar);
    }

    private SourceZipFileItem(SourceFile sourceZipFile, ZipEntry zipEntry) : this(sourceZipFile, zipEntry.FileName)
    {
      _sourceZipFile = sourceZipFile;
      _zipEntry = zipEntry;
    }

    /// <summary>
    /// relativePath overrides the entry name, which lets folders built without an entry pass null
    /// for zipEntry. If both are null, the call fails.
    /// </summary>
    private SourceZipFileItem(SourceZipFileItem parent, ZipEntry zipEntry, string relativePath = null) : this(parent._sourceZipFile, relativePath ?? zipEntry.FileName)
    {
      _sourceZipFile = parent._sourceZipFile;
      _parent = parent;
      _zipEntry = zipEntry;
    }

    /// <summary>
    /// The whole uncompressed entry is buffered in memory, and the stream is rewound to the start
    /// before it is returned.
    /// </summary>
    public Stream GetData()
    {
      if (_zipEntry == null)
      {
        return null;
      }

      MemoryStream memoryStream = new MemoryStream();
      // The archive read by Load is closed by then, so the entry is read from a fresh one.
      using (ZipFile zip = ZipFile.Read(_sourceZipFile.Path.OriginalString))
      {
        zip[_zipEntry.FileName].Extract(memoryStream);
      }
      memoryStream.Seek(0, SeekOrigin.Begin);
      return memoryStream;
    }

    public void ClearItems()
    {
      _items.Clear();
    }

    /// <summary>
    /// The private overload fills its list eagerly, so the whole tree exists before the using block
    /// disposes the archive.
    /// </summary>
    public static IEnumerable<ISourceItem> Load(SourceFile zipFile)
    {
      using(ZipFile zip = ZipFile.Read(zipFile.Path.OriginalString))
      {
        return Load(zipFile, zip.EntriesSorted);
      }
    }

    private static IEnumerable<ISourceItem> Load(SourceFile zipFile, IEnumerable<ZipEntry> sortedEntries)
    {
      Dictionary<string, SourceZipFileItem> directories = new Dictionary<string, SourceZipFileItem>(StringComparer.OrdinalIgnoreCase);
      List<ISourceItem> rootItems = new List<ISourceItem>();
      bool ignoreHiddenItems = zipFile.Source.IgnoreHiddenItems;
      foreach (ZipEntry sourceEntry in sortedEntries)
      {
        bool flag = (sourceEntry.Attributes & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden;
        // An entry is skipped only when hidden items are ignored and the entry has the Hidden
        // attribute. A skipped hidden folder entry does not remove the files beneath it, because
        // their folder is rebuilt from their paths.
        if (!(ignoreHiddenItems & flag))
        {
          CreateSourceItem(zipFile, directories, rootItems, sourceEntry);
        }
      }
      
      return rootItems;
    }

    private static void CreateSourceItem(SourceFile zipFile, IDictionary<string, SourceZipFileItem> directories, ICollection<ISourceItem> rootItems, ZipEntry entry)
    {
      string path = entry.FileName;
      
      if (entry.IsDirectory)
      {
        EnsureParentDirectoryItem(zipFile, directories, rootItems, entry, path);
        return;
      }
      
      string[] pathElements = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      if (pathElements.Length < 1)
      {
        return;
      }

      if (pathElements.Length == 1)
      {
        EnsureItemInCollection(rootItems, new SourceZipFileItem(zipFile, entry));
        return;
      }
      
      // For a/b/c.txt the parent path is a/b. Both a and a/b are found or created before the file
      // item joins a/b.
      string parentPath = string.Join("/", pathElements, 0, pathElements.Length - 1);
      SourceZipFileItem parentDirectoryItem = EnsureParentDirectoryItem(zipFile, directories, rootItems, entry, parentPath);
      SourceZipFileItem fileItem = new SourceZipFileItem(parentDirectoryItem, entry);
      parentDirectoryItem._items.Add(fileItem);
    }

    private static SourceZipFileItem EnsureParentDirectoryItem(SourceFile zipFile, IDictionary<string, SourceZipFileItem> directories, ICollection<ISourceItem> items, ZipEntry entry, string path)
    {
      path = path?.TrimEnd('/');

      // A path that is empty after trimming, such as "/", is rejected with ArgumentNullException.
      if (string.IsNullOrEmpty(path))
      {
        throw new ArgumentNullException("path");
      }
      
      SourceZipFileItem parentDirectoryItem;
      // A folder that is already registered is returned as is, so a later entry for that same
      // folder is never attached to it. Sorted order puts a/b/ ahead of a/b/c.txt, which lets a
      // folder's own entry arrive first.
      if (directories.TryGetValue(path, out parentDirectoryItem))
      {
        return parentDirectoryItem;
      }

      string[] pathElements = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      // Top-level folders never keep an entry, even when the current entry is their own folder
      // entry.
      if (pathElements.Length == 1)
      {
        return AddRootDirectory(zipFile, directories, items, pathElements[0]);
      }
      
      string parentPath = string.Join("/", pathElements, 0, pathElements.Length - 1);
      SourceZipFileItem zipFileItem = EnsureParentDirectoryItem(zipFile, directories, items, entry, parentPath);
      // The new folder item takes the current entry only when it is this folder's own entry; an
      // intermediate folder built while handling a deeper file has none.
      bool isOwnEntry = entry.IsDirectory && entry.FileName.TrimEnd('/').Equals(path, StringComparison.OrdinalIgnoreCase);
      SourceZipFileItem directoryItem = new SourceZipFileItem(zipFileItem, isOwnEntry ? entry : null, path);
      directories.Add(path, directoryItem);
      zipFileItem._items.Add(directoryItem);
      return directoryItem;
    }

    private static SourceZipFileItem AddRootDirectory(SourceFile sourceZipFile, IDictionary<string, SourceZipFileItem> directories, ICollection<ISourceItem> items, string name)
    {
      SourceZipFileItem directoryItem = new SourceZipFileItem(sourceZipFile, name);
      directories.Add(name, directoryItem);
      EnsureItemInCollection(items, directoryItem);
      return directoryItem;
    }

    /// <summary>
    /// Keeps null and repeated items out of the root list. Child lists are appended to without this
    /// check.
    /// </summary>
    private static void EnsureItemInCollection(ICollection<ISourceItem> items, ISourceItem item)
    {
      if (item != null && !items.Contains(item))
      {
        items.Add(item);
      }
    }
  }
}
