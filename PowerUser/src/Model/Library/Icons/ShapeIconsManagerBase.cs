using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using Newtonsoft.Json;
using PowerUser.Model.Enums;
using PuCommon.Model;
using PuCommon.Model.Helpers;

namespace PowerUser.Model.Library.Icons
{
    /// <summary>
    /// The icons of the library once in the document, and their styles: the icon alone (Style1), or in
    /// front of a circle, a rounded square or a square, filled with the icon's colour and the icon in
    /// white (Style2 to Style4), or outlined in the icon's colour (Style5 to Style7). An icon, or the
    /// group of an icon and its background, keeps the key ICON_KEY and its style in its alternative text.
    /// </summary>
    public abstract class ShapeIconsManagerBase
    {
        public const string ICON_KEY = "POWER_USER_ICON";
        private const string BACKGROUND_NAME = "POWER_USER_ICON_BACKGROUND";
        private const float BACKGROUND_PADDING = 0.25f;

        protected abstract OfficeShape CreateOfficeShape(MsoAutoShapeType msoAutoShapeType, float left, float top, float width, float height);
        protected abstract void UnSelectShapes();
        protected abstract OfficeShape GroupShapes(List<OfficeShape> shapesToGroup);
        protected abstract OfficeShape GroupShapes(params OfficeShape[] shapes);
        protected abstract List<OfficeShape> UnGroupShape(OfficeShape shape);
        protected abstract OfficeShape GetShape(int shapeId);
        public abstract List<OfficeShape> GetSelectedShapes();

        public static bool IsShapeIcon(OfficeShape shape)
        {
            if (string.IsNullOrEmpty(shape.AlternativeText))
                return false;
            try
            {
                return shape.AlternativeText.Deserialize<PuKeyValue>()?.Key == ICON_KEY;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public List<OfficeShape> GetSelectedShapeIcons()
        {
            return GetSelectedShapes().Where(IsShapeIcon).ToList();
        }

        /// <summary>
        /// Gives each selected icon the style, in place of the one it had; the styled icons stay selected.
        /// </summary>
        public void UpdateStyle(ShapeIconStyle style)
        {
            var icons = GetSelectedShapeIcons();
            UnSelectShapes();
            var first = true;
            foreach (var shape in icons)
            {
                var icon = shape;
                var color = shape.FillForeColor;
                if (shape.GroupItems.Any(s => s.Name == BACKGROUND_NAME))
                {
                    var items = UnGroupShape(shape);
                    var oldBackground = items.First(s => s.Name == BACKGROUND_NAME);
                    icon = items.First(s => s.Name != BACKGROUND_NAME);
                    color = oldBackground.FillVisible == MsoTriState.msoTrue ? oldBackground.FillForeColor : oldBackground.LineForeColor;
                    oldBackground.Delete();
                }

                var styled = style == ShapeIconStyle.Style1 ? Restyle(icon, color) : AddBackground(icon, color, style);
                styled.AlternativeText = new PuKeyValue(ICON_KEY, ((int)style).ToString()).Serialize();
                styled.Select(first);
                first = false;
            }
        }

        private static OfficeShape Restyle(OfficeShape icon, PuColor color)
        {
            icon.FillForeColor = color;
            return icon;
        }

        private OfficeShape AddBackground(OfficeShape icon, PuColor color, ShapeIconStyle style)
        {
            var filled = style <= ShapeIconStyle.Style4;
            var index = ((int)style - 2) % 3;
            var autoShapeType = index == 0 ? MsoAutoShapeType.msoShapeOval : index == 1 ? MsoAutoShapeType.msoShapeRoundedRectangle : MsoAutoShapeType.msoShapeRectangle;
            var size = Math.Max(icon.Width, icon.Height) * (1 + 2 * BACKGROUND_PADDING);
            var background = CreateOfficeShape(autoShapeType, icon.Left + (icon.Width - size) / 2, icon.Top + (icon.Height - size) / 2, size, size);
            background.Name = BACKGROUND_NAME;
            background.FillVisible = filled ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            background.FillForeColor = color;
            background.LineVisible = filled ? MsoTriState.msoFalse : MsoTriState.msoTrue;
            background.LineForeColor = color;
            background.ZOrder(MsoZOrderCmd.msoSendToBack);
            icon.FillForeColor = filled ? ColorHelper.WHITE_COLOR : color;
            return GroupShapes(background, icon);
        }
    }
}
