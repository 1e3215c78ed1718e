/*
 * Checks that the Excel template view model lists images from configured library paths ahead of
 * the shared templates, and that removing a configured library updates both the view and the
 * stored settings. The test writes the temp files, initializes the shared set and then the view
 * model, and deletes every file it made in the finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PowerUser.Model.Interfaces;
using PowerUser.Model.Library.Templates;
using PowerUser.Model.SharedLibraries;
using PowerUser.ViewModels;
using Xunit;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Tests.Model;
using ZalbeVik.ViewModels.Library.Templates;

namespace ZalbeVik.Tests.Views
{
    /// <summary>
    /// Putting the test in this xUnit collection keeps it from running in parallel with other tests
    /// in the same collection.
    /// </summary>
    [Collection("Excel008")]
    public class TemplateLibraryTests
    {
        private class TestSettings : UserSettingsManagerExcel
        {
            /// <summary>
            /// Each instance gets its own settings name, so a run never reads settings that another
            /// run stored.
            /// </summary>
            private readonly string _name = "settings-test-" + Guid.NewGuid().ToString("N");
            protected override string SettingsName => _name;
        }

        [Fact]
        public void LibraryListsTheConfiguredTemplateFilesBesideTheSharedOnesAndTakesOneOut()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var settings = new TestSettings();
            // Shared templates already fetched, with their previews, so nothing is downloaded.
            var shared = new[] { "Sales", "Costs" }.Select(n => new PuSharedExcelTemplate { Name = n, Url = new Uri(Path.Combine(PuSharedExcelTemplate.TemplatesFolder, n + Guid.NewGuid().ToString("N") + ".xlsx")).AbsoluteUri }).ToList();
            Directory.CreateDirectory(PuSharedExcelTemplate.TemplatesFolder);
            shared.ForEach(t => { File.WriteAllText(t.LocalPath, ""); File.WriteAllText(t.PreviewLocalPath, ""); });
            try
            {
                var budget = Path.Combine(folder, "Budget.xlsx");
                File.WriteAllText(budget, "");
                // The fixture is created only to be given these settings; the instance itself is
                // not kept.
                new ExcelFixture { UserSettingsManager = settings };
                // Three paths: an existing workbook, a missing workbook and a text file. Only
                // Budget yields an image, yet all three are listed as libraries.
                settings.ConfiguredTemplatesLibraries = new[] { budget, Path.Combine(folder, "Gone.xlsx"), Path.Combine(folder, "Notes.txt") }
                    .Select(f => new ConfiguredTemplates(f)).ToList();
                var viewModel = new InsertExcelTemplatesViewModel();
                var failed = new List<ISharedLibraryWithPreview>();
                Assert.True(viewModel.PuTemplates.Initialize("pu", shared, ref failed));

                viewModel.Initialize();

                // Configured templates come before the shared ones, which keep their given order.
                Assert.Equal(new[] { "Budget", "Sales", "Costs" }, viewModel.Images.Cast<PuImageViewModel>().Select(i => i.Name));
                var image = (PuImageViewModel)viewModel.Images[0];
                Assert.Equal(folder, image.PuImage.FolderPath);
                Assert.Equal(3, viewModel.ConfiguredTemplatesLibraries.Count);

                // Removing Budget takes each of the three counts from 3 to 2.
                viewModel.ConfiguredTemplatesLibraries[0].RemoveCommand.Execute(null);

                Assert.Equal(2, viewModel.Images.Count);
                Assert.Equal(2, settings.ConfiguredTemplatesLibraries.Count);
                Assert.Equal(2, viewModel.ConfiguredTemplatesLibraries.Count);
            }
            finally
            {
                Directory.Delete(folder, true);
                File.Delete(settings.FilePath);
                shared.ForEach(t => { File.Delete(t.LocalPath); File.Delete(t.PreviewLocalPath); });
            }
        }
    }
}
