/*
 * Wraps a directory on disk as a source item with no size and no content stream of its own. Like
 * SourceFile, it caches its path, relative depth and parent on first use. Its children are built
 * once and kept until ClearItems. While SkipItems is set, Items returns nothing but leaves any
 * cached children untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RallaVik.Migration.Common.FileSystem
{
  public class SourceFolder : SourceItem, IFileSystemSourceItem
  {
    private readonly DirectoryInfo _Folder;
    private readonly IMigrationSource _Source;
    private ISourceItem _Parent;
    private Uri _Path;
    private int? _SourceRelativeDepth;
    private IEnumerable<ISourceItem> _Items;

    public bool IsFile { get; private set; }

    public bool IsZip { get; private set; }
    
    public bool IsRoot { get; private set; }

    public Dictionary<string, object> Properties { get; private set; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public SourceFolder(IMigrationSource source, DirectoryInfo folder)
    {
      _Source = source;
      _Folder = folder;
      IsFile = false;
      IsZip = false;
    }

    public SourceFolder(SourceFolder parent, DirectoryInfo folder) : this(parent.Source, folder)
    {
      _Parent = parent;
    }

    public static SourceFolder CreateRoot(IMigrationSource source, DirectoryInfo folder)
    {
      return new SourceFolder(source, folder) { IsRoot = true };
    }
    
    public string Name => _Folder.Name;

    public DateTime Created => _Folder.CreationTime;

    public DateTime Modified => _Folder.LastWriteTime;

    public Uri Path => _Path ?? (_Path = new Uri(_Folder.FullName));

    string ISourceItem.Path => Path.OriginalString;

    public string[] PathSegments => Path.Segments.Select(x => x.Trim('/')).ToArray();

    /// <summary>
    /// Counted as in SourceFile: C:\data\docs has four Uri segments, so a RootDepth of 3 gives
    /// depth 1.
    /// </summary>
    public int SourceRelativeDepth => _SourceRelativeDepth ?? (int)(_SourceRelativeDepth = (Path.Segments.Length - _Source.RootDepth));

    public long Size => 0;

    public Stream GetData() => null;

    public ISourceItem Parent
    {
      get => _Parent ?? (_Parent = FileSystemSource.GetParentSourceItem(this));
    }

    public IMigrationSource Source => _Source;

    public FileSystemInfo FileSystemInfo => _Folder;

    public override IEnumerable<ISourceItem> Items
    {
      get
      {
        if (SkipItems)
        {
          return Enumerable.Empty<ISourceItem>();
        }
        
        if (_Items == null)
        {
          // Files are listed before subfolders. With IgnoreHiddenItems, any file or folder
          // carrying the Hidden attribute is left out, together with everything beneath it.
          if (_Source.IgnoreHiddenItems)
          {
            // Both lists are built before Concat wraps them. Every enumeration of the cache
            // therefore returns the same SourceFile and SourceFolder objects, and their own cached
            // children survive.
            _Items = _Folder.GetFiles().Where(f => (f.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden).ToList().ConvertAll(x => (ISourceItem)new SourceFile(this, x)).Concat(_Folder.GetDirectories().Where(d => (d.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden).ToList().ConvertAll(x => (ISourceItem)new SourceFolder(this, x)));
          }
          else
          {
            _Items = _Folder.GetFiles().ToList().ConvertAll(x => (ISourceItem)new SourceFile(this, x)).Concat(_Folder.GetDirectories().ToList().ConvertAll(x => (ISourceItem)new SourceFolder(this, x)));
          }
        }
        
        return _Items;
      }
    }

    public void ClearItems()
    {
      _Items = null;
    }
  }
}
