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
        /// The first accent colour of the Office theme, the colour Excel gives a new chart's first series.
        /// </summary>
        public PuColor ThemeColorAccent1 => new PuColor("#4472C4");

        public void SetColor(ColorFormat colorFormat, PuColor puColor)
        {
            var color = puColor.Color;
            colorFormat.RGB = color.R | (color.G << 8) | (color.B << 16);
        }
    }
}
