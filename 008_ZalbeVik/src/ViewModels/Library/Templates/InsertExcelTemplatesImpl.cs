/*
 * Shared base for the Excel template inserters: it creates preview images for libraries that lack
 * one and opens a chosen template in the running Excel instance. Previews are made in a separately
 * started Excel application rather than the user's session. The first sheet's used range is copied
 * as a bitmap, pasted into a temporary chart and exported to the preview path. Subclasses supply
 * only the progress text, through StartProgressManager, which TryInsertTemplateImpl calls before
 * opening the file.
 */
using System;
using System.IO;
using System.Linq;
using PowerUser.Model.COM;
using PowerUser.Model.Interfaces;
using PowerUser.ViewModels.Library.Templates;
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using Microsoft.Office.Interop.Excel;
using _Chart = Microsoft.Office.Interop.Excel._Chart;

namespace ZalbeVik.ViewModels.Library.Templates
{
    public abstract class InsertExcelTemplatesImpl : InsertSharedTemplatesImpl
    {
        protected abstract void StartProgressManager(PowerUser.Model.PuImage puImageTemplate);

        protected override string DefaultImage => "Excel.png";

        /// <summary>
        /// Returns early if a preview already exists or the library file is missing. Any exception
        /// inside is logged as a warning and not rethrown, so a failed preview never stops the
        /// caller.
        /// </summary>
        protected override void CreatePreviewIfNeeded(ISharedLibraryWithPreview libraryWithPreview)
        {
            if (libraryWithPreview.PreviewFileExist) return;

            if (!libraryWithPreview.FileExist) return;

            ComWrapper<Application> comWrapperApplication = null;
            ComWrapper<Workbook> comWrapperWorkbook = null;
            object clipboardContent = null;
            ClipboardType clipboardType = ClipboardType.Empty;
            try
            {
                // The clipboard is saved first because CopyPicture and Paste go through it. The
                // finally block restores it even when a step fails.
                clipboardContent = ClipboardHelper.Instance.StoreClipboardContent(out clipboardType);
                var app = new Application();
                comWrapperApplication = new ComWrapper<Application>(app);

                // The arguments are UpdateLinks false and ReadOnly true, so links are not
                // refreshed and the library file is not locked for writing.
                var workBookExcel = app.Workbooks.Open(libraryWithPreview.LocalPath,
                    false, true);
                comWrapperWorkbook = new ComWrapper<Workbook>(workBookExcel);

                // Returning here still runs the finally block, which restores the clipboard,
                // closes the workbook and quits the helper application.
                if (workBookExcel.Sheets.Count < 1)
                {
                    LogHelper.Warning("Shared Excel library does not contain any worksheet, template preview cannot be created.");
                    return;
                }
                // Excel's Sheets collection is 1-based, so index 1 is the first sheet, not
                // necessarily the one that was active when the file was saved.
                Worksheet activeSheet = workBookExcel.Sheets[1];

                activeSheet.UsedRange.CopyPicture(XlPictureAppearance.xlScreen, XlCopyPictureFormat.xlBitmap);

                // The temporary chart at the sheet origin, 960 by 480, is the canvas the bitmap is
                // pasted into, so its size bounds the exported preview.
                ChartObject chartObj = WorksheetManager.Instance.AddChart(activeSheet,
                    0, 0, 960, 480);
                _Chart activeChart = chartObj.Chart;
                activeChart.Paste();
                activeChart.Export(libraryWithPreview.PreviewLocalPath);
                chartObj.Delete();
            }
            catch (Exception ex)
            {

                LogHelper.Warning($"Could not generate preview from excel template '{libraryWithPreview.Name}'. {ex.Message}");

            }
            finally
            {
                ClipboardHelper.Instance.SetContent(clipboardContent, clipboardType);
                // The workbook is closed without saving before the application quits, so the
                // temporary chart never reaches the library file.
                comWrapperWorkbook?.ComObject.Close(false);
                comWrapperApplication?.ComObject.Quit();
            }
        }

        /// <summary>
        /// Opens the file at FolderPath combined with FileNameWithoutExtension plus
        /// ContentExtension; for example, "Budget" and ".xlsx" in FolderPath become
        /// FolderPath\Budget.xlsx. It returns false if that file is missing. Exceptions from Open
        /// propagate, but the finally block always hides progress and turns screen updating back
        /// on.
        /// </summary>
        public bool TryInsertTemplateImpl(PowerUser.Model.PuImage puImageTemplate)
        {
            try
            {
                ConstantsExcel.Instance.Application.ScreenUpdating = false;
                StartProgressManager(puImageTemplate);
                var fileName = $"{puImageTemplate.FileNameWithoutExtension}{puImageTemplate.ContentExtension}";
                var path = Path.Combine(puImageTemplate.FolderPath, fileName);

                if (!File.Exists(path)) return false;

                var workBook = ConstantsExcel.Instance.Application.Workbooks.Open(path,
                    false, true);

                // The opened workbook is looked up by name in the running application, and its
                // active sheet is activated so it is brought to the front.
                ConstantsExcel.Instance.Application.Workbooks[workBook.Name].ActiveSheet.Activate();

                // The usage counter grows by 1 only after a successful open.
                FeatureUsageManager.Update("EXCEL.LIBRARY.TEMPLATES.INSERT", 1);
                return true;
            }
            finally
            {
                ProgressManager.Hide();
                ConstantsExcel.Instance.Application.ScreenUpdating = true;
            }
        }
    }
}
