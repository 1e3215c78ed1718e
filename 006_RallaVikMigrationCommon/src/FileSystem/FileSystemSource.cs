/*
 * Wraps a local path as a migration source. The constructor copies options from a Package, keeps
 * the path's URI segment count as a depth baseline, and builds a root item as a folder or a file
 * depending on what exists at the path. The other members turn paths into SourceFolder or
 * SourceFile items that point back to this source, or step one level up from an existing item.
 */
using System;
using System.IO;
using RallaVik.Migration.Common.Model;

namespace RallaVik.Migration.Common.FileSystem
{
    public class FileSystemSource : IMigrationSource
    {
        public string RootPath { get; private set; }
        public int RootDepth { get; private set; }
        public ISourceItem RootItem { get; private set; }
        public bool IgnoreHiddenItems { get; private set; }
        public bool ExtractZipFiles { get; private set; }
        public MigrationSettings Settings { get; private set; }
        public MigrationSourceType SourceType => MigrationSourceType.FileSystem;

        public FileSystemSource(Package package)
        {
            Settings = MigrationSettings.FromPackage(package);
            IgnoreHiddenItems = package.IgnoreHiddenSourceItems;
            ExtractZipFiles = package.ExtractZipFiles;

            RootPath = package.SourcePath;
            Uri rootUri = new Uri(RootPath);
            RootDepth = rootUri.Segments.Length;

            // If the path is neither an existing folder nor an existing file, RootItem stays null.
            if (Directory.Exists(RootPath))
            {
                RootItem = SourceFolder.CreateRoot(this, new DirectoryInfo(RootPath));
            }
            else if (File.Exists(RootPath))
            {
                RootItem = SourceFile.CreateRoot(this, new FileInfo(RootPath));
            }
        }

        /// <summary>
        /// Example: "C:\Data\In" gets a separator appended, the first call gives "C:\Data\In" and
        /// the second gives "C:\Data".
        /// </summary>
        public string GetParentPath(string path)
        {
            // Append path separator to ensure we get a directory path back, then pop it off
            return Path.GetDirectoryName(Path.GetDirectoryName(path + Path.DirectorySeparatorChar));
        }

        public static IFileSystemSourceItem GetParentSourceItem(IFileSystemSourceItem sourceItem)
        {
            // Any exception while resolving the parent returns null, the same result as an item
            // that has no parent.
            try
            {
                DirectoryInfo parentDirectoryInfo = GetParentDirectory(sourceItem.FileSystemInfo);
                return parentDirectoryInfo != null ? new SourceFolder(sourceItem.Source, parentDirectoryInfo) : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A folder is tried only when isFile is false. Otherwise, or when no such folder exists,
        /// the path is tried as a file, and null comes back if neither exists.
        /// </summary>
        public ISourceItem GetSourceItem(string path, bool isFile)
        {
            if (!isFile && Directory.Exists(path))
            {
                return new SourceFolder(this, new DirectoryInfo(path));
            }
            return File.Exists(path) ? new SourceFile(this, new FileInfo(path)) : null;
        }

        /// <summary>
        /// A file maps to its containing directory and a directory to its parent; any other
        /// FileSystemInfo gives null.
        /// </summary>
        private static DirectoryInfo GetParentDirectory(FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo is FileInfo fileInfo)
            {
                return fileInfo.Directory;
            }
            if (fileSystemInfo is DirectoryInfo directoryInfo)
            {
                return directoryInfo.Parent;
            }
            return null;
        }
    }
}
