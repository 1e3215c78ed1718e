/*
 * Counts the items below a source item depth first, threading one running tally through the
 * recursive calls and reporting it after each item.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// Base of the source items: children, skipping them, and counting the subtree.
  /// </summary>
  public abstract class SourceItem
  {
    public abstract IEnumerable<ISourceItem> Items { get; }

    public bool SkipItems { get; set; }

    public virtual ulong GetItemCount(ulong tally = 0UL, bool recursive = false, Action<ulong> countProgressCallback = null, CancellationToken cancellationToken = default(CancellationToken))
    {
      foreach (ISourceItem item in Items)
      {
        if (cancellationToken.IsCancellationRequested)
        {
          break;
        }

        // Each item is counted before its children, so the callback sees 1, 2, 3 and so on in
        // visit order; cancellation stops the loop and returns the partial tally.
        tally++;
        countProgressCallback?.Invoke(tally);

        if (recursive)
        {
          tally = item.GetItemCount(tally, true, countProgressCallback, cancellationToken);
        }
      }

      return tally;
    }
  }
}
