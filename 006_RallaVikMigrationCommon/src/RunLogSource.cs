/*
 * Presents a package as a migration source, building the underlying file-system or Outlook store
 * source only on first use. The constructor copies the package's settings and flags straight away.
 * The root item is a RunLogSourceRoot tied to the given run-log id, and item lookups are passed to
 * the underlying source.
 */
using RallaVik.Migration.Common.FileSystem;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.Outlook;
using System;

namespace RallaVik.Migration.Common
{
    public class RunLogSource : IMigrationSource {
        private readonly Lazy<IMigrationSource> _source;
        private readonly Lazy<ISourceItem> _rootItem;

        public string RootPath { get; private set; }
        public int RootDepth { get; private set; }
        public ISourceItem RootItem => _rootItem.Value;
        public bool IgnoreHiddenItems { get; private set; }
        public bool ExtractZipFiles { get; private set; }

        /// <summary>
        /// Settings applicable to source - filtering, etc.
        /// </summary>
        public MigrationSettings Settings { get; private set; }

        public MigrationSourceType SourceType { get; }

        public IMigrationSource Source => _source.Value;

        public ISourceItem GetSourceItem(string path, bool isFile) {
            return Source.GetSourceItem(path, isFile);
        }

        public RunLogSource(Package package, Guid runLogId) {
            Settings = MigrationSettings.FromPackage(package);
            IgnoreHiddenItems = package.IgnoreHiddenSourceItems;
            ExtractZipFiles = package.ExtractZipFiles;
            SourceType = package.SourceType;
            RootPath = package.SourcePath;

            // The FileSystem source type selects FileSystemSource; every other type falls to
            // OutlookStoreSource. Lazy's default thread-safe mode builds it at most once.
            _source = new Lazy<IMigrationSource>(() => {
                if (package.SourceType == MigrationSourceType.FileSystem) {
                    return new FileSystemSource(package);
                } else {
                    return new OutlookStoreSource(package);
                }
            });
            // Passing the Source property reads the lazy value, so the first read of RootItem also
            // creates the underlying source.
            _rootItem = new Lazy<ISourceItem>(() => new RunLogSourceRoot(Source, runLogId));
        }

        public string GetParentPath(string path) {
            // Returns null for any path.
            return null;
        }
    }
}
