using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Enums;
using PowerUser.Model.Library.Icons;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using Xunit;

namespace ZalbeVik.Tests.Charts
{
    public class ShapeIconsTests
    {
        /// <summary>
        /// The icons of a sheet of the Excel stand-in, with its shapes and its selection.
        /// </summary>
        class SheetShapeIconsManager : ShapeIconsManagerBase
        {
            readonly Worksheet _sheet;
            public SheetShapeIconsManager(Worksheet sheet) { _sheet = sheet; }

            static Shape Of(OfficeShape shape) => ((ExcelShape)shape).Shape;
            protected override OfficeShape CreateOfficeShape(MsoAutoShapeType type, float left, float top, float width, float height) => new ExcelShape(_sheet.Shapes.AddShape(type, left, top, width, height));
            protected override void UnSelectShapes() => _sheet.Range["A1"].Select();
            protected override OfficeShape GroupShapes(List<OfficeShape> shapes) => GroupShapes(shapes.ToArray());
            protected override OfficeShape GroupShapes(params OfficeShape[] shapes) =>
                new ExcelShape(_sheet.Shapes.Range[shapes.Select(s => (object)Of(s).ZOrderPosition).ToArray()].Group());
            protected override List<OfficeShape> UnGroupShape(OfficeShape shape) => Of(shape).Ungroup().Cast<Shape>().Select(s => (OfficeShape)new ExcelShape(s)).ToList();
            protected override OfficeShape GetShape(int shapeId) => new ExcelShape(_sheet.Shapes.Cast<Shape>().First(s => s.ID == shapeId));

            public override List<OfficeShape> GetSelectedShapes() =>
                ((DrawingObjects)_sheet.Application.Selection).ShapeRange.Cast<Shape>().Select(s => (OfficeShape)new ExcelShape(s)).ToList();
        }

        [Fact]
        public void AStyleGivesTheSelectedIconsTheirBackgroundAndAnotherStyleReplacesIt()
        {
            var sheet = (Worksheet)new Application().Workbooks.Add().ActiveSheet;
            var red = new PuColor("#C00000");
            var icon = new ExcelShape(sheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 100, 100, 40, 20)) { FillForeColor = red };
            icon.AlternativeText = new PuKeyValue(ShapeIconsManagerBase.ICON_KEY, "1").Serialize();
            var other = new ExcelShape(sheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 10, 10));
            icon.Select();
            other.Select(false);
            var manager = new SheetShapeIconsManager(sheet);

            // Filled circle, icon in white; the shape that is no icon is left out.
            manager.UpdateStyle(ShapeIconStyle.Style2);
            var styled = manager.GetSelectedShapeIcons().Single();
            var background = styled.GroupItems.Single(s => s.Name == "POWER_USER_ICON_BACKGROUND");
            Assert.Equal(MsoAutoShapeType.msoShapeOval, ((ExcelShape)background).Shape.AutoShapeType);
            Assert.Equal(red.HexaColor, background.FillForeColor.HexaColor);
            Assert.Equal(60, background.Width);
            Assert.Equal(ColorHelper.WHITE_COLOR.HexaColor, styled.GroupItems.Single(s => s.Name != "POWER_USER_ICON_BACKGROUND").FillForeColor.HexaColor);

            // Outlined square in the icon's colour, in place of the circle.
            manager.UpdateStyle(ShapeIconStyle.Style7);
            styled = manager.GetSelectedShapeIcons().Single();
            background = styled.GroupItems.Single(s => s.Name == "POWER_USER_ICON_BACKGROUND");
            Assert.Equal(MsoAutoShapeType.msoShapeRectangle, ((ExcelShape)background).Shape.AutoShapeType);
            Assert.Equal(MsoTriState.msoFalse, background.FillVisible);
            Assert.Equal(red.HexaColor, background.LineForeColor.HexaColor);

            // The icon alone again, in its colour, and no background left on the sheet.
            manager.UpdateStyle(ShapeIconStyle.Style1);
            var alone = manager.GetSelectedShapeIcons().Single();
            Assert.Equal(red.HexaColor, alone.FillForeColor.HexaColor);
            Assert.DoesNotContain(sheet.Shapes.Cast<Shape>(), s => s.Name == "POWER_USER_ICON_BACKGROUND");
            Assert.Equal(2, sheet.Shapes.Count);
        }
    }
}
