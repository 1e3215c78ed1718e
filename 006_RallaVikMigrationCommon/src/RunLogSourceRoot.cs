/*
 * Presents the failed items of one run log, looked up again in the source, as children of a root
 * that borrows its name, path segments and dates from the source's root item. The list is loaded
 * once from the database and cached until ClearItems.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// The root of a re-run: its items are the items that failed in the given run log, looked up
  /// again in the source. An item that is no longer found comes back as a null item.
  /// </summary>
  public class RunLogSourceRoot : SourceItem, ISourceItem
  {
    private readonly Guid _runLogId;
    /// <summary>
    /// Null until Items is first read, and again after ClearItems.
    /// </summary>
    private List<ISourceItem> _items;

    public RunLogSourceRoot(IMigrationSource source, Guid runLogId)
    {
      Source = source;
      _runLogId = runLogId;
    }

    public IMigrationSource Source { get; }

    public ISourceItem Parent => null;

    public string Name => Source.RootItem?.Name;

    public string Path => Source.RootPath;

    public string[] PathSegments => Source.RootItem?.PathSegments;

    public int SourceRelativeDepth => 0;

    public long Size => 0;

    public Stream GetData() => null;

    public bool IsFile => false;

    public bool IsZip => false;

    public DateTime Created => Source.RootItem?.Created ?? DateTime.MinValue;

    public DateTime Modified => Source.RootItem?.Modified ?? DateTime.MinValue;

    public bool IsRoot => false;

    public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public override IEnumerable<ISourceItem> Items
    {
      get
      {
        // Checked before the cache, so skipping neither loads nor keeps a list.
        if (SkipItems)
        {
          return Enumerable.Empty<ISourceItem>();
        }

        if (_items == null)
        {
          using (var context = new MigrationContext())
          {
            // ToList before Select ends the database query, so the source lookups run in memory,
            // in log creation order; each miss keeps the log's IsFile.
            _items = context.RunItemLogs
              .Where(l => l.RunLogId == _runLogId && l.IsError)
              .OrderBy(l => l.CreatedOn)
              .ToList()
              .Select(l => Source.GetSourceItem(l.SourcePath, l.IsFile) ?? new NullSourceItem(Source, l.SourceName, new MigrationException($"Source item '{l.SourcePath}' was not found.")) { IsFile = l.IsFile })
              .ToList();
          }
        }

        return _items;
      }
    }

    /// <summary>
    /// The next read of Items queries the run log again.
    /// </summary>
    public void ClearItems()
    {
      _items = null;
    }
  }
}
