/*
 * Tests FileSystemSource over a temporary tree that each test instance builds afresh. The tree
 * holds a root file, a subfolder with a file, a hidden file, and a zip with a top file, a nested
 * file and a hidden entry. Walk lists the items in the order the migration visits them, so names
 * and counts can be checked against the source's own item count. The tests cover the zip read as a
 * folder tree, the package's hidden and zip settings, and lookup of items and parents by path.
 * Dispose deletes the whole tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.FileSystem;
using RallaVik.Migration.Common.Model;
using Xunit;

namespace RallaVik.Tests.Migration
{
    public class FileSystemSourceTests : IDisposable
    {
        /// <summary>
        /// A new GUID folder under the temp path for each instance, so tests do not share files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "mig-src-" + Guid.NewGuid().ToString("N"));

        public FileSystemSourceTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "sub"));
            File.WriteAllText(Path.Combine(_root, "a.txt"), "hello");
            File.WriteAllText(Path.Combine(_root, "sub", "b.txt"), "bb");
            File.WriteAllText(Path.Combine(_root, ".hidden.txt"), "h");
            // The file is marked hidden both by its leading dot and by the Hidden attribute.
            File.SetAttributes(Path.Combine(_root, ".hidden.txt"), FileAttributes.Hidden);
            using (var zip = new ZipFile())
            {
                zip.AddEntry("top.txt", "t");
                // The entry is added with only its path, so the folders x and y the tests expect
                // come from that path. Its three bytes give the Size of 3 checked later.
                zip.AddEntry("x/y/z.txt", new byte[] { (byte)'z', (byte)'z', (byte)'z' });
                zip.AddEntry("secret.txt", "s").Attributes = FileAttributes.Hidden;
                zip.Save(Path.Combine(_root, "pack.zip"));
            }
        }

        public void Dispose() => Directory.Delete(_root, true);

        // Visits the tree in the order of MigrationPackageOperation.ProcessItemsAsync: the items of a
        // folder, then each child's subtree.
        private static void Walk(ISourceItem item, List<ISourceItem> visited)
        {
            // Each call adds all of a folder's children before recursing, so siblings stay
            // together ahead of any of their descendants.
            foreach (var child in item.Items)
            {
                visited.Add(child);
            }
            foreach (var child in item.Items.ToList())
            {
                Walk(child, visited);
            }
        }

        private FileSystemSource CreateSource(bool ignoreHidden, bool extractZip)
        {
            return new FileSystemSource(new Package { SourcePath = _root, IgnoreHiddenSourceItems = ignoreHidden, ExtractZipFiles = extractZip });
        }

        private static string Read(ISourceItem item)
        {
            using (var reader = new StreamReader(item.GetData()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void WalksFolderTreeWithZipAsFolder()
        {
            var source = CreateSource(ignoreHidden: true, extractZip: true);
            // The root is added by hand because Walk adds only children.
            var visited = new List<ISourceItem> { source.RootItem };
            Walk(source.RootItem, visited);

            Assert.True(source.RootItem.IsRoot);
            Assert.Equal(Path.GetFileName(_root), source.RootItem.Name);
            // The root's files come before its folders, then the zip's entries follow as a tree.
            Assert.Equal(new[] { "a.txt", "pack.zip", "sub" }, visited.Skip(1).Take(3).Select(i => i.Name).OrderBy(n => n == "sub").ThenBy(n => n));
            // The rest are b.txt from sub and the zip's top.txt, x, y and z.txt, with the hidden
            // secret.txt left out.
            Assert.Equal(new[] { "b.txt", "top.txt", "x", "y", "z.txt" }, visited.Skip(4).Select(i => i.Name).OrderBy(n => n));
            // The item count must cover every visited item except the root: 8 here.
            Assert.Equal((ulong)(visited.Count - 1), source.RootItem.GetItemCount(0, true));

            Assert.Equal("hello", Read(visited.Single(i => i.Name == "a.txt")));
            var zipped = visited.Single(i => i.Name == "z.txt");
            Assert.True(zipped.IsFile);
            Assert.Equal(3, zipped.Size);
            Assert.Equal("zzz", Read(zipped));
            // The entry's path lies under the source root, as if the zip were unpacked there, and
            // not under pack.zip.
            Assert.Equal(Path.Combine(_root, "x", "y", "z.txt"), zipped.Path);

            // Folders made for a path inside the zip are folders, with their own path.
            var folder = visited.Single(i => i.Name == "y");
            Assert.False(folder.IsFile);
            Assert.False(folder.IsRoot);
            Assert.Equal(Path.Combine(_root, "x", "y"), folder.Path);
            // A folder has no data, so GetData gives null.
            Assert.Null(folder.GetData());
        }

        [Fact]
        public void HiddenItemsAndZipExtractionFollowThePackage()
        {
            // With both settings off, the hidden file is listed and pack.zip stays one item
            // flagged IsZip, with no entries read.
            var source = CreateSource(ignoreHidden: false, extractZip: false);
            var visited = new List<ISourceItem> { source.RootItem };
            Walk(source.RootItem, visited);

            // Ordinal order puts the dot name first.
            Assert.Equal(new[] { ".hidden.txt", "a.txt", "b.txt", "pack.zip", "sub" }, visited.Skip(1).Select(i => i.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.True(visited.Single(i => i.Name == "pack.zip").IsZip);

            visited.Clear();
            // With extraction on and hidden items kept, the zip's hidden entry appears too.
            Walk(CreateSource(ignoreHidden: false, extractZip: true).RootItem, visited);
            Assert.Contains(visited, i => i.Name == "secret.txt");
            Assert.Contains(visited, i => i.Name == ".hidden.txt");
        }

        [Fact]
        public void FindsItemsAndParentsByPath()
        {
            var source = CreateSource(ignoreHidden: true, extractZip: false);
            var sub = Path.Combine(_root, "sub");

            // With false the folder sub is found, with true it gives null, and the file b.txt is
            // found with true.
            Assert.Equal("sub", source.GetSourceItem(sub, false).Name);
            Assert.Null(source.GetSourceItem(sub, true));
            Assert.Equal("b.txt", source.GetSourceItem(Path.Combine(sub, "b.txt"), true).Name);
            Assert.Equal(_root, source.GetParentPath(sub));
            Assert.Equal(sub, source.GetSourceItem(Path.Combine(sub, "b.txt"), true).Parent.Path);
            // A SourcePath that does not exist gives a null RootItem rather than an exception.
            Assert.Null(new FileSystemSource(new Package { SourcePath = Path.Combine(_root, "missing") }).RootItem);
        }
    }
}
