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
        public void SetColor(ColorFormat colorFormat, PuColor puColor)
        {
            var color = puColor.Color;
            colorFormat.RGB = color.R | (color.G << 8) | (color.B << 16);
        }
    }
}
