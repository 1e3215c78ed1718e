/*
 * Tests the icons example extension and ExtensionManager. InitializeIn creates and initializes an
 * IconsExtension under a chosen UI culture, then restores the thread's culture, so the filters
 * loaded depend on that culture alone. The tests check the filter headers, ending with a search
 * header, and that French gives the same filters as English. The last test points the source
 * environment variable at a temporary folder, then checks when DownloadExtensionsIfNeeded copies a
 * file into ExtensionsFolder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PowerUser.Model.Managers;
using PuExtension.IconsExample;
using Xunit;

namespace ZalbeVik.Tests.PowerUser
{
    public class LibraryExtensionTests
    {
        private static IconsExtension InitializeIn(string culture)
        {
            var previous = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            try
            {
                var extension = new IconsExtension();
                extension.Initialize();
                return extension;
            }
            finally
            {
                // Restored in finally, so the culture is reset even when Initialize throws.
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        [Fact]
        public void InitializeFillsTheFiltersWithTheSearchHeader()
        {
            var filters = InitializeIn("en-US").Filters;

            Assert.Equal(new[] { "Id", "Shape", "Color", "Search" }, filters.Select(h => h.Title));
            Assert.True(filters[0].IsId);
            Assert.Equal(new[] { "arrow-right", "arrow-left", "star" }, filters[0].Data.Select(d => d.Value));
            var search = filters.Last();
            Assert.True(search.IsSearch);
            // The search header comes fourth, at index 3, after the three data headers. It holds
            // one value per icon, and the two arrows share theirs.
            Assert.Equal(3, search.Index);
            Assert.Equal(new[] { "Arrows//Direction", "Arrows//Direction", "Rating" }, search.Data.Select(d => d.Value));
        }

        [Fact]
        public void MissingLocalizedFiltersFileFallsBackToEnglish()
        {
            var english = InitializeIn("en-US").Filters;
            var french = InitializeIn("fr-FR").Filters;

            // Under fr-FR the titles and search data are the same as under en-US.
            Assert.Equal(english.Select(h => h.Title), french.Select(h => h.Title));
            Assert.Equal(english.Last().Data.Select(d => d.Value), french.Last().Data.Select(d => d.Value));
        }
    
        [Fact]
        public void ExtensionsAreBroughtFromTheConfiguredSourceWhenMissingOrOlder()
        {
            var source = Path.Combine(Path.GetTempPath(), "pu-extensions-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(source);
            var sourceFile = Path.Combine(source, "Acme.Icons.dll");
            var target = Path.Combine(ExtensionManager.ExtensionsFolder, "Acme.Icons.dll");
            // The environment variable tells ExtensionManager which folder to copy extensions
            // from.
            Environment.SetEnvironmentVariable(ExtensionManager.ExtensionsSourceVariable, source);
            try
            {
                File.WriteAllText(sourceFile, "v1");
                // The target starts without the file, so the first call copies it.
                ExtensionManager.DownloadExtensionsIfNeeded();
                Assert.Equal("v1", File.ReadAllText(target));

                // A local copy newer than the source is kept; an older one is replaced.
                File.WriteAllText(sourceFile, "v2");
                // Setting the local copy's time one hour ahead makes it newer than the source just
                // written, so "v1" stays. Setting it one hour back makes it older, and "v2" is
                // copied.
                File.SetLastWriteTimeUtc(target, DateTime.UtcNow.AddHours(1));
                ExtensionManager.DownloadExtensionsIfNeeded();
                Assert.Equal("v1", File.ReadAllText(target));
                File.SetLastWriteTimeUtc(target, DateTime.UtcNow.AddHours(-1));
                ExtensionManager.DownloadExtensionsIfNeeded();
                Assert.Equal("v2", File.ReadAllText(target));
            }
            finally
            {
                // Clearing the variable and deleting both copies leaves later runs starting with
                // no source and no local file.
                Environment.SetEnvironmentVariable(ExtensionManager.ExtensionsSourceVariable, null);
                Directory.Delete(source, true);
                File.Delete(target);
            }
        }
    }
}
