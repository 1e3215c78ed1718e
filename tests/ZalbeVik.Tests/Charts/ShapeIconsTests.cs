/*
 * Checks that choosing an icon-style gallery item puts a background shape behind the selected
 * icon, and that a later choice replaces that background or removes it. The test adds two
 * rectangles and marks only one of them as an icon through its alternative text. It selects both
 * and sends gallery item ids to OnGalleryButtonClicked. After each click it reads the result
 * through ShapeIconsManager.Instance.GetSelectedShapeIcons, so the styled icon must still be
 * selected when the next click comes.
 */
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.Enums;
using PowerUser.Model.Library.Icons;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using Xunit;
using ZalbeVik.Model.CustomUI.ContextMenus;
using ZalbeVik.Model.CustomUI.Ribbon;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Library.Icons;
using ZalbeVik.Tests.Model;

namespace ZalbeVik.Tests.Charts
{
    /// <summary>
    /// The named collection makes xUnit run these tests one at a time with the other Excel tests.
    /// Each ExcelFixture writes the same static field on ConstantsExcel.
    /// </summary>
    [Collection("Excel008")]
    public class ShapeIconsTests
    {
        [Fact]
        public void AStyleGivesTheSelectedIconsTheirBackgroundAndAnotherStyleReplacesIt()
        {
            // Reading Dicts registers the ribbon and context-menu controls, so the action manager
            // can resolve the gallery item ids used below.
            _ = new RibbonConstantsExcel().Dicts;
            _ = new ContextMenusConstantsExcel().Dicts;
            var actions = new OfficeActionManagerExcel();
            var sheet = new ExcelFixture().ActiveSheet;
            var red = new PuColor("#C00000");
            var icon = new ExcelShape(sheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 100, 100, 40, 20)) { FillForeColor = red };
            // Only this shape carries the serialized icon key. The unmarked rectangle must
            // therefore drop out, which the Single calls below check.
            icon.AlternativeText = new PuKeyValue(ShapeIconsManagerBase.ICON_KEY, "1").Serialize();
            var other = new ExcelShape(sheet.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 0, 0, 10, 10));
            icon.Select();
            other.Select(false);
            var manager = ShapeIconsManager.Instance;

            // Filled circle, icon in white; the shape that is no icon is left out.
            actions.OnGalleryButtonClicked("CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_2");
            var styled = manager.GetSelectedShapeIcons().Single();
            var background = styled.GroupItems.Single(s => s.Name == "POWER_USER_ICON_BACKGROUND");
            Assert.Equal(MsoAutoShapeType.msoShapeOval, ((ExcelShape)background).Shape.AutoShapeType);
            Assert.Equal(red.HexaColor, background.FillForeColor.HexaColor);
            // The icon is 40 points wide and its background is expected to be 60, so the
            // background is larger than the icon it sits behind.
            Assert.Equal(60, background.Width);
            // The non-background member of the group is the icon itself. It is expected in white
            // on the red oval.
            Assert.Equal(ColorHelper.WHITE_COLOR.HexaColor, styled.GroupItems.Single(s => s.Name != "POWER_USER_ICON_BACKGROUND").FillForeColor.HexaColor);

            // Outlined square in the icon's colour, in place of the circle.
            actions.OnGalleryButtonClicked("CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_7");
            styled = manager.GetSelectedShapeIcons().Single();
            background = styled.GroupItems.Single(s => s.Name == "POWER_USER_ICON_BACKGROUND");
            Assert.Equal(MsoAutoShapeType.msoShapeRectangle, ((ExcelShape)background).Shape.AutoShapeType);
            // With fill hidden, the square shows only its outline, and the outline takes the
            // icon's red.
            Assert.Equal(MsoTriState.msoFalse, background.FillVisible);
            Assert.Equal(red.HexaColor, background.LineForeColor.HexaColor);

            // The icon alone again, in its colour, and no background left on the sheet.
            actions.OnGalleryButtonClicked("CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_1");
            var alone = manager.GetSelectedShapeIcons().Single();
            Assert.Equal(red.HexaColor, alone.FillForeColor.HexaColor);
            // Style 1 leaves no background and two top-level shapes: the icon and the unmarked
            // rectangle.
            Assert.DoesNotContain(sheet.Shapes.Cast<Shape>(), s => s.Name == "POWER_USER_ICON_BACKGROUND");
            Assert.Equal(2, sheet.Shapes.Count);
        }
    }
}
