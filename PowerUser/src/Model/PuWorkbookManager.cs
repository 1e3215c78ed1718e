using System;
using System.IO;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.TabExplorer;
using PuCommon.Model.Helpers;

namespace PowerUser.Model
{
    /// <summary>
    /// Workbook operations of the file actions and the tab explorer.
    /// </summary>
    public class PuWorkbookManager
    {
        public static PuWorkbookManager Instance { get; } = new PuWorkbookManager();

        /// <summary>
        /// Adds a sheet to the active workbook and names it.
        /// </summary>
        public Worksheet CreateSheet(Application application, string name)
        {
            var sheet = (Worksheet)application.ActiveWorkbook.Worksheets.Add();
            sheet.Name = name;
            return sheet;
        }

        public void SaveWorkbook(PuWorkbook workbook, Application application)
        {
            application.Workbooks[workbook.Name].Save();
        }

        /// <summary>
        /// Saves the workbook under the new full name and removes the file of the old name.
        /// </summary>
        public bool TryRenameExcelFile(Application application, PuWorkbook workbook, string newFullName)
        {
            try
            {
                var excelWorkbook = application.Workbooks[workbook.Name];
                var oldFullName = excelWorkbook.FullName;
                // A bare name keeps the workbook in its folder.
                newFullName = Path.Combine(Path.GetDirectoryName(oldFullName) ?? string.Empty, newFullName);
                excelWorkbook.SaveAs(newFullName);
                if (File.Exists(oldFullName) && !string.Equals(oldFullName, newFullName, StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(oldFullName);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }
    }
}
