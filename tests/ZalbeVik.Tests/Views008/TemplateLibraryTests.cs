using System;
using System.IO;
using System.Linq;
using PowerUser.Model.Library.Templates;
using PowerUser.ViewModels;
using Xunit;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Tests.Model008;
using ZalbeVik.ViewModels.Library.Templates;

namespace ZalbeVik.Tests.Views008
{
    [Collection("Excel008")]
    public class TemplateLibraryTests
    {
        private class TestSettings : UserSettingsManagerExcel
        {
            private readonly string _name = "settings-test-" + Guid.NewGuid().ToString("N");
            protected override string SettingsName => _name;
        }

        [Fact]
        public void LibraryListsTheConfiguredTemplateFilesAndTakesOneOut()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var settings = new TestSettings();
            try
            {
                var budget = Path.Combine(folder, "Budget.xlsx");
                File.WriteAllText(budget, "");
                new ExcelFixture { UserSettingsManager = settings };
                settings.ConfiguredTemplatesLibraries = new[] { budget, Path.Combine(folder, "Gone.xlsx"), Path.Combine(folder, "Notes.txt") }
                    .Select(f => new ConfiguredTemplates(f)).ToList();
                var viewModel = new InsertExcelTemplatesViewModel();

                viewModel.Initialize();

                var image = Assert.IsType<PuImageViewModel>(Assert.Single(viewModel.Images));
                Assert.Equal("Budget", image.Name);
                Assert.Equal(folder, image.PuImage.FolderPath);
                Assert.Equal(3, viewModel.ConfiguredTemplatesLibraries.Count);

                viewModel.ConfiguredTemplatesLibraries[0].RemoveCommand.Execute(null);

                Assert.Empty(viewModel.Images);
                Assert.Equal(2, settings.ConfiguredTemplatesLibraries.Count);
                Assert.Equal(2, viewModel.ConfiguredTemplatesLibraries.Count);
            }
            finally
            {
                Directory.Delete(folder, true);
                File.Delete(settings.FilePath);
            }
        }
    }
}
