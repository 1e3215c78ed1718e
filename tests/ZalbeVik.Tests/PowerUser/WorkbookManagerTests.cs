using System.IO;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.TabExplorer;
using Xunit;

namespace ZalbeVik.Tests.PowerUser
{
    public class WorkbookManagerTests
    {
        [Fact]
        public void RenameSavesUnderTheNewNameAndCreateSheetAddsANamedSheet()
        {
            var application = new Application();
            var workbook = application.Workbooks.Add();
            var newFullName = Path.Combine(Path.GetTempPath(), "Budget 2027.xlsx");

            Assert.True(PuWorkbookManager.Instance.TryRenameExcelFile(application, new PuWorkbook { Name = workbook.Name }, newFullName));
            Assert.Equal("Budget 2027.xlsx", workbook.Name);
            Assert.Equal(newFullName, workbook.FullName);

            var sheet = PuWorkbookManager.Instance.CreateSheet(application, "Map data");
            Assert.Equal("Map data", ((Worksheet)workbook.Worksheets["Map data"]).Name);
            Assert.Same(sheet, workbook.Worksheets["Map data"]);

            // A workbook that is not open cannot be renamed.
            Assert.False(PuWorkbookManager.Instance.TryRenameExcelFile(application, new PuWorkbook { Name = "Missing.xlsx" }, newFullName));
        }
    }
}
