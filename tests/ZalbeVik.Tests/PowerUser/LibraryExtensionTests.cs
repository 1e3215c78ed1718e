using System.Globalization;
using System.Linq;
using System.Threading;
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
            Assert.Equal(3, search.Index);
            Assert.Equal(new[] { "Arrows//Direction", "Arrows//Direction", "Rating" }, search.Data.Select(d => d.Value));
        }

        [Fact]
        public void MissingLocalizedFiltersFileFallsBackToEnglish()
        {
            var english = InitializeIn("en-US").Filters;
            var french = InitializeIn("fr-FR").Filters;

            Assert.Equal(english.Select(h => h.Title), french.Select(h => h.Title));
            Assert.Equal(english.Last().Data.Select(d => d.Value), french.Last().Data.Select(d => d.Value));
        }
    }
}
