using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Helpers;

namespace PowerUser.Model
{
    /// <summary>
    /// Where an Office file is stored.
    /// </summary>
    public class OfficeFileManager
    {
        public static OfficeFileManager Instance { get; } = new OfficeFileManager();

        /// <summary>
        /// A file that was never saved has no path.
        /// </summary>
        public bool IsSaved(string path) => !string.IsNullOrEmpty(path);

        /// <summary>
        /// Files opened from SharePoint or OneDrive have a web address as path.
        /// </summary>
        public bool IsWeb(string path) =>
            path != null && (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Tells the user why, then asks where to save the workbook; false when cancelled or failed.
        /// </summary>
        public bool TrySaveWorkbook(Workbook workbook, string text, string title)
        {
            try
            {
                if (MessageBox.Show(text, title, MessageBoxButtons.OKCancel) != DialogResult.OK)
                {
                    return false;
                }
                using (var dialog = new SaveFileDialog { Title = title, FileName = workbook.Name, Filter = "Excel|*.xlsx;*.xlsm;*.xls" })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    workbook.SaveAs(dialog.FileName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }
    }
}
