using Microsoft.Office.Interop.Excel;
using PuCommon.Model;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Applies colours to Excel's colour formats, whose RGB value holds red in the low byte.
    /// </summary>
    public class OfficeColorHelperExcel : ColorHelper
    {
        /// <summary>
        /// The first accent colour of the active workbook's theme, the colour Excel gives a new chart's first series.
        /// </summary>
        public PuColor ThemeColorAccent1 => GetColor(ConstantsExcel.Instance.Application.ActiveWorkbook.Theme.ThemeColorScheme.Colors(Microsoft.Office.Core.MsoThemeColorSchemeIndex.msoThemeAccent1).RGB);

        private static PuColor GetColor(int rgb)
        {
            return new PuColor(System.Drawing.Color.FromArgb(rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF));
        }

        public void SetColor(ColorFormat colorFormat, PuColor puColor)
        {
            var color = puColor.Color;
            colorFormat.RGB = color.R | (color.G << 8) | (color.B << 16);
        }
    }
}
