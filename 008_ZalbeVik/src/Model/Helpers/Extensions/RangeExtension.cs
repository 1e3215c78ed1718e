/*
 * Adds helpers to Excel ranges: finding a screen point just past a range's bottom-right corner,
 * recognising and formatting single-cell dates, checking for list validation and writing formulas.
 * Screen placement reads the active window's DPI and zoom through the shared Excel instance.
 * IsDate reuses TryConvertToDate, where an empty string means the cell holds no date.
 */
using Microsoft.Office.Interop.Excel;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ZalbeVik.Model.Helpers.Extensions
{
    internal static class RangeExtension
    {
        [DllImport("user32.dll")]
        private static extern int GetDpiForWindow(nint hWnd);
        public static PuPoint GetAbsolutePosition(this Range range)
        {
            nint hWnd = ConstantsExcel.Instance.Application.ActiveWindow.Hwnd;
            // Scale factor relative to 96 DPI, so 144 DPI gives 1.5.
            float dpi = GetDpiForWindow(hWnd) / 96f;
            double zoom = ConstantsExcel.Instance.Application.ActiveWindow.Zoom / 75;
            // The corner in points (left plus width, top plus height) is scaled by zoom and DPI,
            // then truncated to int before conversion to screen pixels.
            float rangeX = ConstantsExcel.Instance.Application.ActiveWindow.PointsToScreenPixelsX((int)((range.Left + range.Width) * zoom * dpi));
            float rangeY = ConstantsExcel.Instance.Application.ActiveWindow.PointsToScreenPixelsY((int)((range.Top + range.Height) * zoom * dpi));

            var p = PuCommon.Model.Helpers.Helper.GetDpiAwarePoint(rangeX, rangeY, hWnd);
            // Moves the returned point one unit to the right.
            p.Left = p.Left + 1.0;
            return p;
        }
        public static bool IsDate(this Range range)
        {
            return range.TryConvertToDate() != string.Empty;
        }

        public static string TryConvertToDate(this Range range)
        {
            // Only a single cell is checked, so any multi-cell range returns empty.
            if (range.Cells.Count != 1)
                return string.Empty;

            if (range.Value == null)
            {
                // An empty cell counts as a date if its format is General or contains two of "yy",
                // "m" and "d", and today's date is returned.
                var format = (string)range.NumberFormat;
                if (format == "General" ||
                    format.Contains("yy") && format.Contains("m") ||
                    format.Contains("yy") && format.Contains("d") ||
                    format.Contains("m") && format.Contains("d"))
                {
                    return DateTime.Now.ToString(DateTimeFormatInfo.CurrentInfo);
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (range.Value is DateTime)
            {
                return ((DateTime)range.Value).ToString(DateTimeFormatInfo.CurrentInfo);
            }
            else if (DateTime.TryParse(range.Value.ToString(), DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out DateTime dt))
            {
                return dt.ToString(DateTimeFormatInfo.CurrentInfo);
            }
            return string.Empty;
        }

        public static bool HasValidationList(this Range range)
        {
            try
            {
                // Any exception while reading the validation type is treated as no list.
                return range.Validation.Type == (int)XlDVType.xlValidateList;
            }
            catch
            {

            }
            return false;
        }
        public static void SetFormula(this Range range, string formula)
        {
            // Formula is always set, and Formula2 is also tried through dynamic binding, with any
            // exception from it ignored.
            range.Formula = formula;
            try
            {
                ((dynamic)range).Formula2 = formula;
            }
            catch (Exception)
            {

            }
        }
    }
}
