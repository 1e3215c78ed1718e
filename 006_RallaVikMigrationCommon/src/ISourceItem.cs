/*
 * Common shape of migratable items, implemented here by files, folders and zip entries. It covers
 * identity and path data, timestamps, size, a content stream, and a child list that
 * implementations may cache until ClearItems is called.
 */
using System;
using System.IO;
using System.Threading;

namespace RallaVik.Migration.Common
{
  public interface ISourceItem
  {
    IMigrationSource Source { get; }
    
    ISourceItem Parent { get; }
    
    string Name { get; }
    
    string Path { get; }
    
    string[] PathSegments { get; }
    
    int SourceRelativeDepth { get; }
    
    long Size { get; }
    
    Stream GetData();
    
    bool IsFile { get; }
    
    bool IsZip { get; }
    
    DateTime Created { get; }
    
    DateTime Modified { get; }
    
    System.Collections.Generic.IEnumerable<ISourceItem> Items { get; }
    
    void ClearItems();
    
    bool IsRoot { get; }
		
		ulong GetItemCount(ulong tally = 0UL, bool recursive = false, Action<ulong> countProgressCallback = null, CancellationToken cancellationToken = default(CancellationToken));
    
    System.Collections.Generic.Dictionary<string, Object> Properties { get; }
    
    /// <summary>
    /// SourceFolder returns no children while this is set.
    /// </summary>
    bool SkipItems { get; set; }
  }
}
