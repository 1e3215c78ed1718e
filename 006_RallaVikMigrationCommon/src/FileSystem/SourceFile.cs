/*
 * Wraps one file on disk as a source item, reading its name, dates and size from its FileInfo.
 * Path and relative depth are computed on first use and cached. The parent comes from the folder
 * constructor, or else is looked up once through FileSystemSource. Children stay empty unless
 * three things hold: the source extracts zip files, the file sits one level below the source root,
 * and it really is a zip archive. In that case SourceZipFileItem.Load builds them. ClearItems
 * drops the cache, so the next read of Items loads again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;

namespace RallaVik.Migration.Common.FileSystem
{
  public class SourceFile : SourceItem, IFileSystemSourceItem
  {
    private readonly FileInfo _File;
    private readonly IMigrationSource _Source;
    private ISourceItem _Parent;
    private IEnumerable<ISourceItem> _Items;
    private Uri _Path;
    private int? _SourceRelativeDepth;

    public bool IsFile { get; private set; }
    public bool IsRoot { get; private set; }

    public Dictionary<string, object> Properties { get; private set; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public SourceFile(IMigrationSource source, FileInfo file)
    {
      _Source = source;
      _File = file;
      IsFile = true;
    }

    public SourceFile(SourceFolder parent, FileInfo file) : this(parent.Source, file)
    {
      _Parent = parent;
    }

    public static SourceFile CreateRoot(IMigrationSource source, FileInfo file)
    {
      return new SourceFile(source, file) { IsRoot = true };
    }

    public string Name => _File.Name;

    public DateTime Created => _File.CreationTime;

    public DateTime Modified => _File.LastWriteTime;

    public Uri Path => _Path ?? (_Path = new Uri(_File.FullName));

    string ISourceItem.Path => Path.OriginalString;

    public string[] PathSegments => Path.Segments.Select(x => x.Trim('/')).ToArray();

    /// <summary>
    /// Uri segments include the leading slash, so C:\data\a.zip gives /, C:/, data/ and a.zip, four
    /// in all. With a RootDepth of 3 the depth is 1, the only depth at which Items expands zip
    /// contents.
    /// </summary>
    public int SourceRelativeDepth => _SourceRelativeDepth ?? (int) (_SourceRelativeDepth = (Path.Segments.Length - _Source.RootDepth));

    public long Size => _File.Length;

    public Stream GetData() => File.OpenRead(Path.LocalPath);

    public ISourceItem Parent
    {
      get => _Parent ?? (_Parent = FileSystemSource.GetParentSourceItem(this));
    }

    public IMigrationSource Source => _Source;
    public FileSystemInfo FileSystemInfo => _File;
    public bool IsZip => IsZipFile(this);

    public override IEnumerable<ISourceItem> Items
    {
      get
      {
        if (_Items == null)
        {
          if (_Source.ExtractZipFiles && SourceRelativeDepth == 1 && IsZip)
          {
            _Items = SourceZipFileItem.Load(this);
          }
          else
          {
            _Items = new List<ISourceItem>();
          }
        }

        return _Items;
      }
    }

    public void ClearItems()
    {
      _Items = null;
    }

    public static bool IsZipFile(ISourceItem sourceFile)
    {
      if (!sourceFile.IsFile)
      {
        return false;
      }
      
      // The cheap extension test runs first, so ZipFile.IsZipFile only inspects files named .zip.
      // A renamed file that is not an archive still returns false.
      return System.IO.Path.GetExtension(sourceFile.Path).Equals(".zip", StringComparison.OrdinalIgnoreCase) && ZipFile.IsZipFile(sourceFile.Path);
    }
  }
}
