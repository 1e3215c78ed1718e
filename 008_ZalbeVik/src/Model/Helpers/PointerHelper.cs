using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Highlights the entire rows and columns of the selection with two see-through bands, drawn
    /// as far as the used range reaches.
    /// </summary>
    internal static class PointerHelper
    {
        internal const string POINTER_SHAPE_NAME = "POWER_USER_POINTER";

        internal static void TogglePointerVisibility(bool isVisible)
        {
            ConstantsExcel.Instance.UserSettingsManager.IsPointerActive = isVisible;
        }

        /// <summary>
        /// Removes the bands, then draws them again over the selection unless they must hide or the
        /// setting is off.
        /// </summary>
        internal static void TryShowHide(bool hide)
        {
            var sheet = ConstantsExcel.Instance.ActiveSheet;
            foreach (var shape in sheet.Shapes.Cast<Shape>().Where(s => s.Name == POINTER_SHAPE_NAME).ToList())
                shape.Delete();
            if (hide || !ConstantsExcel.Instance.UserSettingsManager.IsPointerActive)
                return;
            if (!(ConstantsExcel.Instance.Application.Selection is Range selection))
                return;

            var used = sheet.UsedRange;
            var lastCell = (Range)sheet.Cells[System.Math.Max(used.Row + used.Rows.Count, selection.Row + selection.Rows.Count), System.Math.Max(used.Column + used.Columns.Count, selection.Column + selection.Columns.Count)];
            AddBand(sheet, 0, selection.Top, lastCell.Left, selection.Height);
            AddBand(sheet, selection.Left, 0, selection.Width, lastCell.Top);
        }

        private static void AddBand(Worksheet sheet, double left, double top, double width, double height)
        {
            var band = sheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, (float)left, (float)top, (float)width, (float)height);
            band.Name = POINTER_SHAPE_NAME;
            band.Fill.ForeColor.RGB = 0x00FFFF;
            band.Fill.Transparency = 0.7f;
            band.Line.Visible = MsoTriState.msoFalse;
        }
    }
}
