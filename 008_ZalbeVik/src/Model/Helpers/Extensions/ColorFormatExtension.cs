/*
 * Extends an Excel ColorFormat so a PuColor can be applied to it by passing both to the shared
 * ColorHelper.
 */
using PuCommon.Model;
using Microsoft.Office.Interop.Excel;

namespace ZalbeVik.Model.Helpers.Extensions
{
    internal static class ColorFormatExtension
    {
        internal static void SetColor(this ColorFormat colorFormat, PuColor puColor)
        {
            ConstantsExcel.Instance.ColorHelper.SetColor(colorFormat, puColor);
        }
    }
}
