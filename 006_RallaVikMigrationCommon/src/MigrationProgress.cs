/*
 * Tracks the progress of one package run for a bound view. Item counters are raised with
 * Interlocked from worker threads and read back as unsigned values. Title, Description and Percent
 * go through Set, which raises PropertyChanged for the named property. IncrementAndUpdate is
 * called once per item, and UpdateDestinationCount once per finished MigrationActivityResult. The
 * percentage comes from the operation's discovered ItemCount, and the stopwatch starts in the
 * constructor.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// Counters and text of a running package for the progress view; set from the worker thread.
  /// </summary>
  public class MigrationProgress : INotifyPropertyChanged
  {
    /// <summary>
    /// Supplies the discovered total item count and the SkipItemDiscovery setting that
    /// IncrementAndUpdate reads.
    /// </summary>
    private readonly MigrationPackageOperation _operation;
    private string _title;
    private string _description;
    private int _percent;
    private long _itemCount;
    private long _fileCount;
    private long _folderCount;
    private long _migratedFileCount;
    private long _migratedFolderCount;
    private long _errorCount;

    public MigrationProgress(MigrationPackageOperation operation)
    {
      _operation = operation;
      Timer.Start();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public Stopwatch Timer { get; } = new Stopwatch();

    public string Title { get => _title; set => Set(ref _title, value); }

    public string Description { get => _description; set => Set(ref _description, value); }

    public int Percent { get => _percent; private set => Set(ref _percent, value); }

    /// <summary>
    /// The counters are longs so Interlocked can update them, and Interlocked.Read ensures a 64-bit
    /// value is never read half written.
    /// </summary>
    public ulong ItemCount => (ulong)Interlocked.Read(ref _itemCount);
    public ulong FileCount => (ulong)Interlocked.Read(ref _fileCount);
    public ulong FolderCount => (ulong)Interlocked.Read(ref _folderCount);
    public ulong MigratedFileCount => (ulong)Interlocked.Read(ref _migratedFileCount);
    public ulong MigratedFolderCount => (ulong)Interlocked.Read(ref _migratedFolderCount);
    public ulong ErrorCount => (ulong)Interlocked.Read(ref _errorCount);

    /// <summary>
    /// Counts one more processed item and returns the number processed so far. The percentage
    /// follows the discovered item count; with discovery skipped it stays at zero until the end.
    /// </summary>
    public ulong IncrementAndUpdate(bool isFile)
    {
      // The timer is reset after discovery, so it starts again with the first item.
      if (!Timer.IsRunning)
      {
        Timer.Start();
      }

      // Increment returns the new value, so each concurrent caller gets its own count to show.
      ulong count = (ulong)Interlocked.Increment(ref _itemCount);
      if (isFile)
      {
        Interlocked.Increment(ref _fileCount);
      }
      else
      {
        Interlocked.Increment(ref _folderCount);
      }

      ulong total = _operation.ItemCount;
      if (!_operation.Settings.SkipItemDiscovery && total > 0)
      {
        Description = $"Processing item {count} of {total}";
        // Example: item 37 of 150 gives 37 * 100 / 150 = 24 in integer division. Min caps the
        // result at 100 when more items arrive than discovery counted.
        UpdateProgress((int)System.Math.Min(100, count * 100 / total));
      }
      else
      {
        Description = $"Processing item {count}";
      }

      OnPropertyChanged(nameof(ItemCount));
      return count;
    }

    public void UpdateDestinationCount(MigrationActivityResult result)
    {
      // An error counts only as an error, even if IsMigrated is also set. A result with neither
      // flag, such as one whose workflow provisioned nothing, changes no counter.
      if (result.IsError)
      {
        UpdateErrorCount(result.IsFile);
      }
      else if (result.IsMigrated)
      {
        if (result.IsFile)
        {
          Interlocked.Increment(ref _migratedFileCount);
        }
        else
        {
          Interlocked.Increment(ref _migratedFolderCount);
        }
        OnPropertyChanged(result.IsFile ? nameof(MigratedFileCount) : nameof(MigratedFolderCount));
      }
    }

    /// <summary>
    /// Files and folders share one error counter.
    /// </summary>
    public void UpdateErrorCount(bool isFile)
    {
      Interlocked.Increment(ref _errorCount);
      OnPropertyChanged(nameof(ErrorCount));
    }

    public void UpdateProgress(int percent)
    {
      Percent = percent;
    }

    /// <summary>
    /// Raises PropertyChanged on every assignment, even when the value is unchanged.
    /// CallerMemberName supplies the calling property's name.
    /// </summary>
    private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
      field = value;
      OnPropertyChanged(propertyName);
    }

    private void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
