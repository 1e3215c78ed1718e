/*
 * Drives the dialogs' view models through their commands and properties, then checks the workbook
 * afterwards. Each test creates its own ExcelFixture. Dialogs that close themselves get a Close
 * callback that sets a local flag, so a test can check the dialog asked to close after its action.
 * Find initializes the find view model with the ribbon constants and the action manager, then runs
 * the search. The "Excel008" collection keeps these tests from running in parallel with other
 * tests on the fixture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using PuCommon.Properties;
using Xunit;
using ZalbeVik.Model;
using ZalbeVik.Model.CustomUI.Ribbon;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Tests.Model;
using ZalbeVik.ViewModels;
using ZalbeVik.ViewModels.Contextual;
using ZalbeVik.ViewModels.Files;

namespace ZalbeVik.Tests.Views
{
    /// <summary>
    /// The dialogs' view models, driven as their views drive them (commands with the views' command
    /// parameters), over the Excel stand-in.
    /// </summary>
    [Collection("Excel008")]
    public class DialogTests
    {
        [Fact]
        public void ChangeAbsoluteRelativeRewritesTheSelectedFormulasOnly()
        {
            // Rows are written from A1: 1 and 2 go into A1:B1, and 3 goes into A2.
            var excel = new ExcelFixture().With("A1:B2", new object[] { 1.0, 2.0 }, new object[] { 3.0 });
            excel["B2"].Formula = "=A1+B1";
            var closed = false;
            var viewModel = new ChangeAbsoluteRelativeViewModel { Close = () => closed = true };

            // The view passes the reference type's name as a string parameter.
            viewModel.UpdateAbsoluteTypeCommand.Execute("RelativeRowAbsoluteColumn");
            viewModel.OkCommand.Execute(null);

            // Only B2 holds a formula. Each reference gets an absolute column and a relative row
            // (A1 becomes $A1), and the constant in A2 is untouched.
            Assert.Equal("=$A1+$B1", excel["B2"].Formula);
            Assert.Equal(3.0, excel["A2"].Value);
            Assert.True(closed);
        }

        [Fact]
        public void MergedCellsAreListedThenUnmergedAndFilledDown()
        {
            // A1 holds "north", row 2 is empty and A3 holds "south".
            var excel = new ExcelFixture().With("A1", new object[] { "north" }, new object[0], new object[] { "south" });
            excel["A1:B1"].Merge();
            excel["A3:C3"].Merge();
            var viewModel = new MergedCellsManagerViewModel();

            viewModel.Initialize();
            Assert.Equal(2, viewModel.MergedRanges.Count);

            // This picks the merge that starts on row 1. After the command, B1 holds A1's value,
            // the list drops that range, and A3:C3 stays merged.
            viewModel.UnMergeAndFillDownCommand.Execute(viewModel.MergedRanges.First(r => r.StartRow == 1));

            Assert.False((bool)excel["A1:B1"].MergeCells);
            Assert.Equal("north", excel["B1"].Value);
            Assert.Single(viewModel.MergedRanges);
            Assert.True((bool)excel["A3:C3"].MergeCells);
        }

        [Fact]
        public void ShortcutsListTheExcelGroupsAfterTheCommonOnes()
        {
            var viewModel = new ShortCutExcelViewModel();

            viewModel.Initialize();

            // There are ten groups in all. The common group comes first, starting with the
            // add-new-sheet shortcut, and the data group is at index 6.
            Assert.Equal(10, viewModel.ShortCutGroups.Count);
            Assert.Equal(Translations.SHORTCUT_ADD_NEW_SHEET, viewModel.ShortCutGroups[0].Shortcuts[0].Title);
            Assert.Equal(Translations.DATA_SHORTCUTS, viewModel.ShortCutGroups[6].Title);
            Assert.All(viewModel.ShortCutGroups, g => Assert.NotEmpty(g.Shortcuts));
        }

        [Fact]
        public void PasswordIsSetOnTheActiveWorkbook()
        {
            var excel = new ExcelFixture();
            var closed = false;
            var viewModel = new ExcelPasswordViewModel { Close = () => closed = true };

            // The password goes onto the active workbook, and the dialog then asks to close.
            viewModel.SetPassword("s3cret");

            Assert.Equal("s3cret", excel.Application.ActiveWorkbook.Password);
            Assert.True(closed);
        }

        [Fact]
        public void RenameKeepsTheFolderAndTheExtension()
        {
            // The unique temp folder is deleted in finally, even when an assertion fails.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var excel = new ExcelFixture();
                var oldFile = Path.Combine(folder, "Budget.xlsm");
                excel.Application.ActiveWorkbook.SaveAs(oldFile);
                var closed = false;
                var viewModel = new WorkbookRenamerViewModel { Close = () => closed = true };

                viewModel.Initialize();
                // Initialize shows the active workbook's file name without its extension.
                Assert.Equal("Budget", viewModel.WorkbookName);
                viewModel.WorkbookName = "Budget 2026";
                // The workbook is saved under the new name in the same folder with the old
                // extension, and the old file is removed.
                viewModel.EditCommand.Execute(null);

                Assert.Equal(Path.Combine(folder, "Budget 2026.xlsm"), excel.Application.ActiveWorkbook.FullName);
                Assert.True(File.Exists(Path.Combine(folder, "Budget 2026.xlsm")));
                Assert.False(File.Exists(oldFile));
                Assert.True(closed);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CalendarShowsTheCellsDateAndWritesThePickedOne()
        {
            var excel = new ExcelFixture().With("A1", new object[] { new DateTime(2026, 3, 15) });
            var viewModel = new CellCalendarContextualExcelViewModel();

            viewModel.Initialize(excel["A1"]);
            // DateCell shows the cell's date in the current culture's format, and reading it
            // leaves the cell unchanged.
            Assert.Equal(new DateTime(2026, 3, 15).ToString(DateTimeFormatInfo.CurrentInfo), viewModel.DateCell);
            Assert.Equal(new DateTime(2026, 3, 15), excel["A1"].Value);

            // Setting DateCell writes the text straight to the cell, and the same text reads back
            // as its formula.
            viewModel.DateCell = "2026-04-01";

            Assert.Equal("2026-04-01", excel["A1"].Formula);
        }

        /// <summary>
        /// Find over 008's ribbon, with the action manager that ApplicationExcel would hand it.
        /// </summary>
        private static ExcelFindViewModel Find(string text)
        {
            // SearchText has to be set before Find runs. Initialize supplies the ribbon controls
            // that are searched and the action manager that runs a chosen control.
            var viewModel = new ExcelFindViewModel { SearchText = text };
            viewModel.Initialize(new RibbonConstantsExcel(), new OfficeActionManagerExcel());
            viewModel.Find();
            return viewModel;
        }

        [Fact]
        public void FindListsTheRibbonsFeaturesLessTheDuplicates()
        {
            // "transpose" yields exactly one control, while a phrase that matches nothing and a
            // blank search give no results.
            Assert.Equal(new[] { "btnTranspose" }, Find("transpose").Results.Select(r => r.Control.Id));
            Assert.Empty(Find("find a feature").Results);
            Assert.Empty(Find(" ").Results);
        }

        [Fact]
        public void AFoundFeatureRunsAsARibbonClick()
        {
            var excel = new ExcelFixture().With("A1", new object[] { "north" });
            var viewModel = Find("upper case");
            var closed = false;
            viewModel.Close = () => closed = true;

            // The chosen control runs as a ribbon click on the active cell, so A1 becomes upper
            // case and the dialog then asks to close.
            viewModel.ExecuteCommand.Execute(viewModel.Results.Single(r => r.Control.Id == "btnCaseUpper"));

            Assert.Equal("NORTH", excel["A1"].Value);
            Assert.True(closed);
        }
    }
}
