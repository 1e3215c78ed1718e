/*
 * Tests the tab explorer view model over an Excel fixture that holds two workbooks of three sheets
 * each. It checks the listing, sheet activation, workbook rename and opening a workbook's folder,
 * and how each of these counts feature usage. xUnit creates a new class instance for each test, so
 * every test gets a fresh fixture and a unique temp folder. The constructor points the static
 * usage settings file into that folder, so counts start empty, and Dispose deletes the folder.
 * Explorer builds and initializes the view model, optionally with a callback that RenameCommand
 * runs.
 */
using System;
using System.IO;
using System.Linq;
using PowerUser.ViewModels.TaskPane;
using PuCommon.Model.FeatureUsages;
using Xunit;
using ZalbeVik.Model.FeatureUsages;
using ZalbeVik.Tests.Model;
using ZalbeVik.ViewModels.Files;

namespace ZalbeVik.Tests.PowerUser
{
    /// <summary>
    /// The tab explorer pane's model over two workbooks of three sheets each, with the add-in's keys.
    /// </summary>
    [Collection("Excel008")]
    public class TabExplorerTests : IDisposable
    {
        private readonly ExcelFixture _excel = new ExcelFixture();
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each test instance gets its own
        /// folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TabExplorerTests()
        {
            Directory.CreateDirectory(_folder);
            // This path is static, so it must be set before any usage is recorded. The usage
            // assertions then count from an empty file.
            FeatureUsageManager.SettingsFilePath = Path.Combine(_folder, "usages.json");
            // Two sheets are added to the first workbook, making three. The tests expect the order
            // Sheet3, Sheet2, Sheet1.
            _excel.Application.Worksheets.Add(Count: 2);
            _excel.Application.Workbooks.Add().Worksheets.Add(Count: 2);
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private TaskPaneTabExplorerViewModel Explorer(Action rename = null)
        {
            var viewModel = new TaskPaneTabExplorerViewModel(_excel.Application, new FeatureUsageKeysExcel(), rename);
            // Initialize fills Workbooks and their Sheets, so it must run before either is read.
            viewModel.Initialize();
            return viewModel;
        }

        [Fact]
        public void ListsBothWorkbooksWithTheirSheetsAndActivatesTheChosenSheet()
        {
            var viewModel = Explorer();
            Assert.Equal(new[] { "Book1", "Book2" }, viewModel.Workbooks.Select(w => w.Name));
            Assert.All(viewModel.Workbooks, w => Assert.Equal(new[] { "Sheet3", "Sheet2", "Sheet1" }, w.Sheets.Select(s => s.Name)));

            // Sheets[2] is the third listed sheet, "Sheet1" of Book1.
            viewModel.ActivateCommand.Execute(viewModel.Workbooks[0].Sheets[2]);

            Assert.Equal("Book1", _excel.Application.ActiveWorkbook.Name);
            Assert.Equal("Sheet1", (string)_excel.Application.ActiveSheet.Name);
            // A single activation records exactly one count under the activate key.
            Assert.Equal(1, FeatureUsageManager.GetUsages()[FeatureUsageKeysExcel.TAB_EXPLORER_ACTIVATE]);
        }

        [Fact]
        public void RenameActivatesTheChosenWorkbookForTheAddInsRename()
        {
            // Workbooks is 1-based, so this saves the first workbook, which the view model lists
            // at index 0. Saving gives it a folder for the rename to keep.
            _excel.Application.Workbooks[1].SaveAs(Path.Combine(_folder, "Plan.xlsx"));
            // The add-in's rename dialog, as its view drives it.
            var viewModel = Explorer(() =>
            {
                // The command activates the chosen workbook before it runs this callback, so the
                // renamer reads the active workbook. "Budget" keeps that workbook's folder and
                // .xlsx extension.
                var renamer = new WorkbookRenamerViewModel();
                renamer.Initialize();
                renamer.WorkbookName = "Budget";
                renamer.EditCommand.Execute(null);
            });

            viewModel.RenameCommand.Execute(viewModel.Workbooks[0]);

            // The list is refreshed after the rename. The first entry shows the new file name with
            // its extension, and the unsaved Book2 is unchanged.
            Assert.Equal(new[] { "Budget.xlsx", "Book2" }, viewModel.Workbooks.Select(w => w.Name));
            Assert.Equal(Path.Combine(_folder, "Budget.xlsx"), _excel.Application.Workbooks[1].FullName);
            Assert.Equal(1, FeatureUsageManager.GetUsages()[FeatureUsageKeysExcel.TAB_EXPLORER_RENAME]);
        }

        [Fact]
        public void OpeningTheFolderOfAnUnsavedWorkbookDoesNothing()
        {
            var viewModel = Explorer();

            // Book2 was never saved, so it has no folder. An empty usage dictionary shows that not
            // even a usage count was recorded.
            viewModel.OpenFileDirectoryCommand.Execute(viewModel.Workbooks[1]);

            Assert.Empty(FeatureUsageManager.GetUsages());
        }
    }
}
