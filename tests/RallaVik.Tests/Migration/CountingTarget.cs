using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.SharePoint;

namespace RallaVik.Tests.Migration
{
    /// <summary>Takes the place of the SharePoint target, whose workflow runtime does not run here, and keeps the paths it is given.</summary>
    internal class CountingTarget : IMigrationTarget
    {
        private const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly List<string> Paths = new List<string>();

        public int Count => Paths.Count;
        public string RootPath => null;
        public string TokenCachePath => null;
        public MigrationSettings Settings => null;

        public Task<MigrationActivityResult> MigrateItemAsync(ISourceItem item, CancellationToken cancellationToken)
        {
            Paths.Add(item.Path);
            return Task.FromResult(new MigrationActivityResult { SourceName = item.Name, SourcePath = item.Path, IsFile = item.IsFile, IsMigrated = true });
        }

        public void ImportState(IMigrationTargetState state) { }
        public string GetTargetUrl(MigrationActivity activity) => null;
        public SPTargetObject GetParentTargetObject(MigrationActivity activity, ref string targetUrl) => null;

        /// <summary>
        /// The run's part past sign-in and the licence check: its run log, then the source's items
        /// into a new target. The run-item rows are left in the operation's buffer (RunItemLogs).
        /// </summary>
        public static async Task<CountingTarget> ProcessAsync(MigrationPackageOperation operation)
        {
            var target = new CountingTarget();
            typeof(Package).GetField("_target", Flags).SetValue(operation.Package, target);
            using (var context = new MigrationContext())
            {
                typeof(MigrationPackageOperation).GetMethod("CreateOrReuseRunLog", Flags).Invoke(operation, new object[] { context });
            }

            await (Task)typeof(MigrationPackageOperation).GetMethod("ProcessItemsAsync", Flags).Invoke(operation, new object[] { operation.Package.Source.RootItem });
            return target;
        }

        public static List<RunItemLog> RunItemLogs(MigrationPackageOperation operation) =>
            ((BlockingCollection<RunItemLog>)typeof(MigrationPackageOperation).GetField("_runItemLogBuffer", Flags).GetValue(operation)).ToList();
    }
}
