/*
 * Gives an item that failed to load the ISourceItem shape, so it can pass through the migration as
 * an empty leaf. Its path is its name, it has no parent, children, data, size or dates, and it is
 * never a root or a zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// Stands for an item that could not be read; it carries the exception to be logged.
  /// </summary>
  public class NullSourceItem : SourceItem, ISourceItem
  {
    public NullSourceItem(IMigrationSource source, string name, Exception exception)
    {
      Source = source;
      Name = name;
      Exception = exception;
    }

    public IMigrationSource Source { get; }

    /// <summary>
    /// With Parent null, SPTarget.GetTargetUrl builds the target from the destination root with no
    /// parent segments.
    /// </summary>
    public ISourceItem Parent => null;

    public string Name { get; }

    public string Path => Name;

    public string[] PathSegments => new[] { Name };

    public int SourceRelativeDepth => 0;

    public long Size => 0;

    public Stream GetData() => null;

    /// <summary>
    /// Settable, so the caller decides whether the failed item counts as a file or a folder.
    /// </summary>
    public bool IsFile { get; set; }

    public bool IsZip => false;

    public DateTime Created => DateTime.MinValue;

    public DateTime Modified => DateTime.MinValue;

    public override IEnumerable<ISourceItem> Items => Enumerable.Empty<ISourceItem>();

    public void ClearItems()
    {
    }

    public bool IsRoot => false;

    public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public Exception Exception { get; set; }
  }
}
