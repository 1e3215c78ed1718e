/*
 * Runs one migration package on a background task. It loads the package from the database, checks
 * the source and destination, signs in, and checks licences, which may cap the number of items and
 * Provisioner activities. It then counts the source items and walks the source tree, migrating
 * each item through the package target. Each item outcome becomes a RunItemLog that is queued in a
 * blocking collection and bulk-inserted in batches by a separate consumer task. Meanwhile a timer
 * copies captured log4net events into the text shown as progress. RunAsync starts both consumers
 * before the migration task, and the completion step closes the queue and stamps the run log.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Aspose.Email;
using EFCore.BulkExtensions;
using log4net;
using log4net.Appender;
using RallaVik.Migration.Common.Licensing;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.Outlook;
using RallaVik.Migration.Common.SharePoint.Provisioning.Cache;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.UI.Utilities;
using RallaVik.Migration.Common.Utilities;
using RallaVik.Solutions.Provisioning.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualStudio.Threading;
using Microsoft.WindowsAPICodePack.Taskbar;
using Task = System.Threading.Tasks.Task;
using CredentialProviderUtility = RallaVik.Solutions.Provisioning.Auth.Domain.CredentialProviderUtility;
using MigrationAadProvider = RallaVik.Solutions.Provisioning.Auth.Domain.AuthenticationManager;

namespace RallaVik.Migration.Common
{
    /// <summary>
    /// One instance drives one run: MigrationTask guards against a second start, and the single
    /// cancellation source is shared by the user's Cancel and by the licence limits.
    /// </summary>
    public class MigrationPackageOperation
    {
        private static readonly ILog s_log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly Guid _packageId;
        /// <summary>
        /// Queue between the migration task, which produces logs, and the writer started in
        /// BeginConsumingRunItemLogs; it is closed with CompleteAdding when the run finishes.
        /// </summary>
        private readonly BlockingCollection<RunItemLog> _runItemLogBuffer = new BlockingCollection<RunItemLog>();
        /// <summary>
        /// Taken from the log4net repository when the object is built; the progress timer drains
        /// this appender's events.
        /// </summary>
        private readonly MemoryAppender _progressLogAppender =
            LogManager.GetRepository().GetAppenders().OfType<MemoryAppender>().FirstOrDefault();
        /// <summary>
        /// Holds the formatted progress lines, created with capacity 500, from which
        /// ProgressLogText is rebuilt.
        /// </summary>
        private readonly CircularBuffer<string> _progressLogBuffer = new CircularBuffer<string>(MAX_LOG_BUFFER_SIZE);
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// When not empty, the run appends to this existing run log instead of creating a new one.
        /// </summary>
        private readonly Guid _appendRunLogId;
        private RunLog _log;
        private const int MAX_LOG_BUFFER_SIZE = 500;
        /// <summary>
        /// Zero means no limit; it is set to 1000 only when no valid migrator licence is found.
        /// </summary>
        private ulong _itemLimit;
        /// <summary>
        /// Zero means no limit; it is set to 5 only when both the migrator and the Provisioner
        /// licence checks fail.
        /// </summary>
        private ulong _miverenActivityLimit;
        private const int UnlicensedItemLimit = 1000;
        private const int UnlicensedMsvpActivityLimit = 5;
        public string ProgressLogText { get; private set; }
        public Package Package { get; }
        public MigrationProgress Progress { get; }
        public CancellationToken CancellationToken => _cancellationTokenSource.Token;
        public Task MigrationTask { get; private set; }
        public ulong ItemCount { get; private set; }
        public ulong MiverenActivityCount { get; private set; }
        public MigrationSettings Settings { get; }
        public int PackageNumber { get; set; }
        public int PackageCount { get; set; }
        public bool IsPaused { get; set; }
        public Guid RunLogId => _log?.Id ?? Guid.Empty;
        public ILog ProgressLog => s_log;

        /// <summary>
        /// Loads the package synchronously; Single throws if no package, or more than one, has this
        /// id. Settings and the initial progress title are derived from the loaded package.
        /// </summary>
        public MigrationPackageOperation(Guid packageId, int packageNumber = 1, int packageCount = 1, Guid appendRunLogId = default)
        {
            _packageId = packageId;
            _appendRunLogId = appendRunLogId;
            PackageNumber = packageNumber;
            PackageCount = packageCount;
            new License().SetLicense("Aspose.Total.lic");
            using (var context = new MigrationContext())
                Package = context.Packages.Single(p => p.Id == _packageId);
            Settings = MigrationSettings.FromPackage(Package);
            Progress = new MigrationProgress(this)
            {
                Title =
                    $"Migrating items from {Package.SourcePath} \nto {Package.DestinationPath}",
                Description = "Initializing..."
            };
        }

        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Acts as a toggle; the processing loops poll IsPaused and wait while it is true.
        /// </summary>
        public void Pause()
        {
            if (!IsPaused)
            {
                IsPaused = true;
                Progress.Description += " (Paused)";
            }
            else
            {
                IsPaused = false;
            }
        }

        /// <summary>
        /// A second call while a task exists only shows a warning and returns a completed task. The
        /// window handle is read here, on the calling UI thread, before the work moves to the
        /// thread pool.
        /// </summary>
        public Task RunAsync(UIElement ui)
        {
            if (MigrationTask != null)
            {
                MessageBox.Show("This operation is already running.", "Migration Operation", MessageBoxButton.OK, MessageBoxImage.Warning);
                return Task.CompletedTask;
            }

            BeginConsumingProgressLogs();

            BeginConsumingRunItemLogs();

            Package.ThrowIfOutlookApplicationRequired();

            var windowHandle = WindowUtility.GetWindowHandle(ui);

            return MigrationTask = Task.Run(async () => await RunPackageOperationAsync(windowHandle), CancellationToken);
        }

        /// <summary>
        /// The context lives for the whole run, so the run log stays tracked and the completion
        /// step can save its final state.
        /// </summary>
        private async Task RunPackageOperationAsync(IntPtr windowHandle)
        {
            // Create database context here to avoid threading issues.
            using (var context = new MigrationContext())
            {
                CreateOrReuseRunLog(context);

                await RunPackageOperationWithContextAsync(windowHandle, context);
            }
        }

        /// <summary>
        /// Every early return and any exception still pass through the finally block, so the run
        /// log is completed and the item queue closed in all cases. Exceptions are logged by
        /// message only.
        /// </summary>
        private async Task RunPackageOperationWithContextAsync(IntPtr windowHandle, DbContext context)
        {
            try
            {
                MigrationMappings.Init();

                // Set taskbar state.
                if (TaskbarManager.IsPlatformSupported && !Package.SkipItemDiscovery)
                {
                    TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal);
                }

                if (!IsSourceLocationValid())
                {
                    s_log.Info($"Source location '{Package.Source.RootPath}' is invalid.");
                    return;
                }

                // Validate-only runs skip sign-in, the destination check and licensing, so no
                // limits are set.
                if (!Package.RunValidateOnly)
                {
                    await SignInAsync(windowHandle);

                    if (!IsDestinationPathValid())
                    {
                        s_log.Info($"Destination path '{Package.DestinationPath}' is invalid.");
                        return;
                    }

                    s_log.Info("Checking licenses.");

                    // Returns false only when a single-package run shows the limits and the user
                    // picks Cancel.
                    if (!await CheckLicensesAndSetUnlicensedLimitsAsync())
                    {
                        s_log.Info("Cancelled by user.");
                        return;
                    }
                }

                // When discovery is skipped, ItemCount stays 0 and the taskbar was never set to
                // normal progress.
                if (!Package.SkipItemDiscovery)
                {
                    SetItemCountAndTitle();
                }

                // Reset after discovery, so the elapsed time covers processing only.
                Progress.Timer.Reset();

                s_log.Info("Start processing items");

                await ProcessItemsAsync(Package.Source.RootItem);

                ActionContextCache.Clear();
            }
            catch (Exception ex)
            {
                s_log.Error(ex.Message);
            }
            finally
            {
                await RunPackageOperationCompletedAsync(context);
            }
        }

        private async Task RunPackageOperationCompletedAsync(DbContext context)
        {
            if (CancellationToken.IsCancellationRequested)
            {
                // _log is tracked by this context from CreateOrReuseRunLog, so these changes are
                // written by the SaveChangesAsync below.
                _log.IsCancelled = true;
            }

            Progress.Description = "Completed";
            Progress.UpdateProgress(100);

            s_log.Info("Finished processing items");

            // Ends the consumer loop in BeginConsumingRunItemLogs, which then flushes its last
            // partial batch.
            _runItemLogBuffer.CompleteAdding();

            _log.CompletedOn = DateTime.Now;
            await context.SaveChangesAsync();

            // The 500 ms wait matches the progress-log timer interval. The task is still
            // incomplete during the wait, so a pending tick can pick up the final log messages
            // before the timer stops re-arming.
            await Task.Delay(MAX_LOG_BUFFER_SIZE);

            // Set taskbar state.
            if (TaskbarManager.IsPlatformSupported)
            {
                TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress);
            }
        }

        /// <summary>
        /// Any exception while resolving the root item counts as an invalid source.
        /// </summary>
        private bool IsSourceLocationValid()
        {
            try
            {
                return !string.IsNullOrEmpty(Package.Source.RootItem.Name);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Any exception while resolving the destination object counts as an invalid destination,
        /// as does a null or empty object path.
        /// </summary>
        private bool IsDestinationPathValid()
        {
            try
            {
                s_log.Info("Checking destination.");
                return !string.IsNullOrEmpty(SPObjectUtility.GetTargetObject(Package.DestinationPath)?.ObjectPath);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// If the id to append to is not found, a fresh run log is created instead. The new row is
        /// saved at once, so it exists before item logs carrying its Id are bulk-inserted.
        /// </summary>
        private void CreateOrReuseRunLog(MigrationContext context)
        {
            if (_appendRunLogId != Guid.Empty)
            {
                _log = context.RunLogs.SingleOrDefault(l => l.Id == _appendRunLogId);
            }

            if (_log == null)
            {
                _log = new RunLog
                {
                    Id = Guid.NewGuid(),
                    CreatedOn = DateTime.Now,
                    IsCancelled = false,
                    PackageId = _packageId
                };
                context.Add(_log);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Non-AAD destinations return at once; a failed sign-in is not treated as an error here.
        /// </summary>
        private async Task SignInAsync(IntPtr windowHandle)
        {
            s_log.Info("Signing in");

            if (!MigrationAadProvider.IsAadAuth(Package.DestinationPath))
            {
                return;
            }

            if (await CredentialProviderUtility.AadProvider.SignInAsync(Package.DestinationPath, windowHandle))
            {
                s_log.Info($"Signed into '{Package.DestinationPath}'.");
            }
        }

        /// <summary>
        /// Looks up the licence for the destination web's full URL and accepts the first product
        /// matching the known product codes if it has not expired. Otherwise it logs why and
        /// returns false.
        /// </summary>
        private bool HasValidMigratorLicense()
        {
            var productCodes = LicenceManager.ProductCodes;
            var licence = LicenceManager.GetLicence(SPOUtility.GetContextInfo(Package.DestinationPath).d.GetContextWebInformation.WebFullUrl, false);
            var product = licence?.GetProducts(productCodes).FirstOrDefault();
            if (product != null && !product.IsExpired)
            {
                return true;
            }

            string message = product == null
                ? $"No license found for destination server. Migration functionality will be limited to {UnlicensedItemLimit} items."
                : $"License for destination server Expired on {product.ExpiryDateLocal.ToShortDateString()}. Migration functionality will be limited to {UnlicensedItemLimit} items.";
            s_log.Info(message);
            return false;
        }

        /// <summary>
        /// Returns true without checking when the workflow has no Provisioner activity. A missing
        /// Provisioner client is reported in a dialog on the main thread and then thrown, which
        /// ends the run through the outer catch.
        /// </summary>
        private async Task<bool> HasValidProvisionerLicenseAsync()
        {
            // Check workflow activity dependencies before performing activities.
            if (!Settings.WorkflowActivity.HasMiverenActivity())
            {
                return true;
            }

            if (!ProvisioningClient.TryGetClientType(out _))
            {
                // If the MIVEREN client can't be created, there's no point in checking licenses.
                string message = "Unable to run workflow. The workflow contains Provisioner activities. Please install RallaVik Provisioner to run this workflow.";

                // Show message in MessageBox.
                await CredentialProviderUtility.JoinableTaskContext.Factory.SwitchToMainThreadAsync();
                MessageBox.Show(message, "Unable to run workflow", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Returns to the thread pool before the exception is thrown.
                await TaskScheduler.Default;

                throw new MigrationException(message);
            }

            var checkResult = await GetProvisioningLicenseCheckAsync();
            bool isProvisionerLicenseValid;

            // Expiring and unrecognised statuses still count as valid; only None and Expired
            // impose the activity limit.
            switch (checkResult.LicenceStatus)
            {
                case LicenceStatus.Valid:
                    isProvisionerLicenseValid = true;
                    break;
                case LicenceStatus.IsExpiring:
                    s_log.Info($"RallaVik Provisioner license is about to expire. Expiry date: {checkResult.ExpiryDate.ToLocalTime().ToShortDateString()}.");
                    isProvisionerLicenseValid = true;
                    break;
                case LicenceStatus.None:
                    s_log.Info($"No {"RallaVik Provisioner"} license found. Workflows that contain {"Provisioner"} activities will be limited to {UnlicensedMsvpActivityLimit}.");
                    isProvisionerLicenseValid = false;
                    break;
                case LicenceStatus.Expired:
                    s_log.Info($"{"RallaVik Provisioner"} license has expired. Expiry date: {checkResult.ExpiryDate.ToLocalTime().ToShortDateString()}. Workflows that contain {"Provisioner"} activities will be limited to {UnlicensedMsvpActivityLimit}");
                    isProvisionerLicenseValid = false;
                    break;
                default:
                    isProvisionerLicenseValid = true;
                    break;
            }

            return isProvisionerLicenseValid;
        }

        private async Task<ILicenceCheckResult> GetProvisioningLicenseCheckAsync()
        {
            try
            {
                // Throws an exception if the client cannot be created or a license error is found.
                return RallaVik.Migration.Common.MIVEREN.ProvisioningClient.GetClient(Package.Target).CheckLicence(Package.DestinationPath);
            }
            catch (Exception ex)
            {
                // Format message for dialog.
                string message = $"Unable to run workflow. Failed to create Provisioner client. Please install the latest version of RallaVik Provisioner. {ex.Message}";

                // Show message in MessageBox.
                await CredentialProviderUtility.JoinableTaskContext.Factory.SwitchToMainThreadAsync();
                MessageBox.Show(message, "Unable to run workflow", MessageBoxButton.OK, MessageBoxImage.Error);
                await TaskScheduler.Default;

                throw new MigrationException(message);
            }
        }

        /// <summary>
        /// A valid migrator licence returns true at once, so neither limit is set and the
        /// Provisioner licence is not checked. Otherwise the item limit is always set and the
        /// activity limit only when the Provisioner check fails. Multi-package runs accept the
        /// limits without asking.
        /// </summary>
        private async Task<bool> CheckLicensesAndSetUnlicensedLimitsAsync()
        {
            if (HasValidMigratorLicense())
            {
                return true;
            }

            // Set defaults for unlicensed functionality.
            var buffer = new List<string>();

            _itemLimit = UnlicensedItemLimit;
            buffer.Add($"No valid license found for destination server. Migration functionality will be limited to {UnlicensedItemLimit} items.");

            if (!await HasValidProvisionerLicenseAsync())
            {
                buffer.Add($"No valid {"RallaVik Provisioner"} license found. Workflows that contain {"Provisioner"} activities will be limited to {UnlicensedMsvpActivityLimit}.");
                _miverenActivityLimit = UnlicensedMsvpActivityLimit;
            }

            if (PackageCount != 1)
            {
                return true;
            }

            // Ask the user to agree.
            bool hasConfirmedLimits = false;
            await CredentialProviderUtility.JoinableTaskContext.Factory.SwitchToMainThreadAsync();
            hasConfirmedLimits = MessageBox.Show(string.Join(Environment.NewLine, buffer), "Licensing", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
            await TaskScheduler.Default;
            return hasConfirmedLimits;
        }

        /// <summary>
        /// Example: 0 items gives a blank count followed by "items", 1 gives "1 item", and 7 gives
        /// "7 items".
        /// </summary>
        private void SetItemCountAndTitle()
        {
            ItemCount = GetItemCount();
            Progress.Title = $"Migrating {(ItemCount == 0 ? "" : ItemCount.ToString())} {(ItemCount == 1 ? "item" : "items")} from {Package.SourcePath} \nto {Package.DestinationPath}";
        }

        /// <summary>
        /// A one-shot timer that re-enables itself at the end of each tick, every 500 ms, until
        /// MigrationTask is completed, so ticks never overlap.
        /// </summary>
        private void BeginConsumingProgressLogs()
        {
            var logTimer = new System.Timers.Timer
            {
                AutoReset = false,
                Enabled = true,
                Interval = 500
            };
            logTimer.Elapsed += (s, e) =>
            {
                var events = _progressLogAppender.PopAllEvents();
                if (events.Any())
                {
                    foreach (var logEvent in events)
                    {
                        _progressLogBuffer.PushBack($"{logEvent.TimeStamp}\t{logEvent.RenderedMessage}");
                    }

                    // The whole text is rebuilt only when new events arrived.
                    ProgressLogText = string.Join(Environment.NewLine, _progressLogBuffer.ToArray());
                }

                // Call again if the task is not finished.
                if (MigrationTask?.IsCompleted != true)
                {
                    logTimer.Enabled = true;
                }
            };
        }

        /// <summary>
        /// Each batch of up to 500 logs is written with a fresh context. A failing insert drops
        /// that batch, because the buffer is cleared in finally either way.
        /// </summary>
        private void BeginConsumingRunItemLogs()
        {
            Task.Run(() =>
            {
                // Batches are needed to avoid ObjectDisposedException of the context.
                var buffer = new List<RunItemLog>(MAX_LOG_BUFFER_SIZE);
                // Blocks until items arrive, and ends only after CompleteAdding.
                foreach (var item in _runItemLogBuffer.GetConsumingEnumerable())
                {
                    buffer.Add(item);

                    if (buffer.Count == MAX_LOG_BUFFER_SIZE)
                    {
                        SaveRunItemLogBuffer();
                    }
                }

                SaveRunItemLogBuffer();

                void SaveRunItemLogBuffer()
                {
                    if (!buffer.Any()) return;

                    try
                    {
                        using (var context = new MigrationContext())
                        {
                            context.BulkInsert(buffer);
                        }
                    }
                    catch 
                    { 
                        // Nothing to do but fail silently.
                    }
                    finally
                    {
                        buffer.Clear();
                    }
                }
            });
        }

        /// <summary>
        /// For a folder A with children B and C, the order is: A itself if it is the included root,
        /// then B and C, then everything under B, then everything under C. Exceptions, including
        /// the cancellation thrown by Task.Delay while paused, are recorded against the folder
        /// being walked.
        /// </summary>
        private async Task ProcessItemsAsync(ISourceItem sourceItem)
        {
            try
            {
                // Process root source item.
                if (IsRootItemAndShouldProcess(sourceItem))
                {
                    await ProcessItemAsync(sourceItem);
                }

                // Process items at this scope.
                foreach (ISourceItem item in sourceItem.Items)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // Checks again every 1000 ms; cancelling during the wait throws out of the
                    // loop.
                    while (IsPaused)
                    {
                        await Task.Delay(UnlicensedItemLimit, CancellationToken);
                    }

                    await ProcessItemAsync(item);
                }

                // Process child items.  This needs to be a separate enumeration from the above
                // so the items are migrated from top-to-bottom, left-to-right in the tree folder hierarchy.
                foreach (ISourceItem item in sourceItem.Items)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    while (IsPaused)
                    {
                        await Task.Delay(UnlicensedItemLimit, CancellationToken);
                    }

                    // Null items were already logged as errors in the first loop and are not
                    // walked.
                    if (item is NullSourceItem)
                    {
                        continue;
                    }

                    // Process items.
                    await ProcessItemsAsync(item);
                }

                // Clear source items.
                sourceItem.ClearItems();
            }
            catch (Exception ex)
            {
                AddRunItemException(sourceItem, ex);
            }
        }

        private bool IsRootItemAndShouldProcess(ISourceItem sourceItem)
        {
            // Only the source's own root: the top folders inside a zip are roots too, and they are
            // already processed as items of the zip.
            return Package.IncludeSourceLocation && sourceItem.IsRoot && sourceItem == Package.Source.RootItem && !CancellationToken.IsCancellationRequested;
        }

        /// <summary>
        /// The progress count is incremented first, so null items count towards the item limit even
        /// though they return before the limit check. Example with the limit 1000: the item that
        /// brings the count to 1000 is still migrated, then Cancel stops the loops.
        /// </summary>
        private async Task ProcessItemAsync(ISourceItem item)
        {
            ulong progressCount = Progress.IncrementAndUpdate(item.IsFile);

            // Check for added source items to keep track of null source items.
            if (item is NullSourceItem nullItem)
            {
                AddRunItemException(nullItem);
                return;
            }

            // Process item.
            s_log.Info($"Processing {item.Path}");

            var result = await Package.Target.MigrateItemAsync(item, CancellationToken);
            Progress.UpdateDestinationCount(result);
            AddRunItemResult(result);
            // Adds 1 when the result was a Provisioner activity, otherwise 0.
            MiverenActivityCount += Convert.ToUInt64(result.IsMiverenActivity);

            // Abort if the item limit is exceeded.
            if (_itemLimit > 0 && progressCount >= _itemLimit)
            {
                s_log.Info("Unlicensed item limit reached.");
                Cancel();
            }

            // Abort if the Provisioner Activities limit is exceeded.
            if (_miverenActivityLimit > 0 && MiverenActivityCount >= _miverenActivityLimit)
            {
                s_log.Info("Unlicensed RallaVik Provisioner Activity limit reached.");
                Cancel();
            }
        }

        /// <summary>
        /// Counts the error in progress, then logs the exception that the null item carries.
        /// </summary>
        public void AddRunItemException(NullSourceItem nullItem)
        {
            Progress.UpdateErrorCount(nullItem.IsFile);
            AddRunItemException(nullItem, nullItem.Exception);
        }

        /// <summary>
        /// Only queues the log; the write happens on the consumer task. RunLogId ties it to the log
        /// created in CreateOrReuseRunLog.
        /// </summary>
        public void AddRunItemException(ISourceItem item, Exception ex)
        {
            var itemLog = new RunItemLog
            {
                Id = Guid.NewGuid(),
                SourceName = item.Name,
                SourcePath = item.Path,
                DestinationName = string.Empty,
                DestinationPath = string.Empty,
                IsMigrated = false,
                IsUploaded = false,
                IsFile = item.IsFile,
                IsError = true,
                CreatedOn = DateTime.Now,
                Size = item.Size,
                Message = ex?.Message,
                Exception = ex?.ToString(),
                RunLogId = _log.Id
            };

            _runItemLogBuffer.TryAdd(itemLog);
        }

        public void AddRunItemResult(MigrationActivityResult result)
        {
            string sourcePath = GetSourcePathFromMigrationActivityResult(result);

            var itemLog = new RunItemLog
            {
                Id = Guid.NewGuid(),
                SourceName = result.SourceName,
                SourcePath = sourcePath,
                DestinationName = result.TargetName,
                DestinationPath = result.TargetPath,
                IsMigrated = result.IsMigrated,
                IsUploaded = result.IsUploaded,
                IsFile = result.IsFile,
                IsError = result.IsError,
                CreatedOn = DateTime.Now,
                Size = result.Size,
                RunLogId = _log.Id
            };

            // Error results keep the error text and exception; other results keep a message only
            // when one is given.
            if (result.IsError)
            {
                itemLog.Message = result.ErrorMessage;
                itemLog.Exception = result.Exception;
            }
            else if (!string.IsNullOrEmpty(result.Message))
            {
                itemLog.Message = result.Message;
            }

            _runItemLogBuffer.TryAdd(itemLog);
        }

        /// <summary>
        /// For an Outlook item, the last path segment is replaced by its EntryId, so "Inbox\Re:
        /// Hello" becomes "Inbox\" followed by the EntryId. Other items keep SourcePath unchanged.
        /// </summary>
        private static string GetSourcePathFromMigrationActivityResult(MigrationActivityResult result)
        {
            string sourcePath = result.SourcePath;
            if (result.Activity?.SourceItem is OutlookSourceItem item)
            {
                int index = sourcePath.LastIndexOf('\\');
                sourcePath = $"{sourcePath.Substring(0, index).TrimEnd('\\')}{'\\'}{item.EntryId}";
            }

            return sourcePath;
        }

        /// <summary>
        /// Adds one for the root when the source location itself is migrated, matching
        /// ProcessItemsAsync; a cancelled count skips that addition.
        /// </summary>
        private ulong GetItemCount()
        {
            s_log.Info("Discovering source items");

            void HandleCountProgress(ulong count)
            {
                Progress.Description = $"Discovered {count} items...";
            }

            ulong itemCount = 0;
            HandleCountProgress(itemCount);

            itemCount = Package.Source.RootItem.GetItemCount(0, true, HandleCountProgress, CancellationToken);
            if (Package.IncludeSourceLocation)
            {
                if (!CancellationToken.IsCancellationRequested)
                {
                    itemCount += 1;
                    HandleCountProgress(itemCount);
                }
            }

            return itemCount;
        }
    }
}
