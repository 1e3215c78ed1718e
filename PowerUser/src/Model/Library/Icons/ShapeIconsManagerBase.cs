using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using PowerUser.Model.Enums;

namespace PowerUser.Model.Library.Icons
{
    /// <summary>
    /// Restyles the library's icons: an icon alone (Style1), or grouped over a background shape,
    /// filled (Style2 to Style4) or outlined (Style5 to Style7) as a circle, a rounded square or a
    /// square. Each application gives the shape calls.
    /// </summary>
    public abstract class ShapeIconsManagerBase
    {
        public const string ICON_SHAPE_NAME = "POWER_USER_ICON";
        public const string ICON_GROUP_SHAPE_NAME = "POWER_USER_ICON_GROUP";
        public const string ICON_BACKGROUND_SHAPE_NAME = "POWER_USER_ICON_BACKGROUND";
        private const float BACKGROUND_MARGIN_FACTOR = 0.25f;

        protected abstract OfficeShape CreateOfficeShape(MsoAutoShapeType msoAutoShapeType, float left, float top, float width, float height);
        protected abstract void UnSelectShapes();
        protected abstract OfficeShape GroupShapes(List<OfficeShape> shapesToGroup);
        protected abstract OfficeShape GroupShapes(params OfficeShape[] shapes);
        protected abstract List<OfficeShape> UnGroupShape(OfficeShape shape);
        protected abstract OfficeShape GetShape(int shapeId);
        public abstract List<OfficeShape> GetSelectedShapes();

        /// <summary>
        /// The selected icons, alone or in their styled group.
        /// </summary>
        public List<OfficeShape> GetSelectedShapeIcons()
        {
            return GetSelectedShapes().Where(s => s.Name == ICON_SHAPE_NAME || s.Name == ICON_GROUP_SHAPE_NAME).ToList();
        }

        public void UpdateStyle(ShapeIconStyle style)
        {
            var iconIds = new List<int>();
            foreach (var shape in GetSelectedShapeIcons())
            {
                var icon = shape;
                if (shape.Name == ICON_GROUP_SHAPE_NAME)
                {
                    var items = UnGroupShape(shape);
                    items.Where(s => s.Name == ICON_BACKGROUND_SHAPE_NAME).ToList().ForEach(s => s.Delete());
                    icon = items.First(s => s.Name == ICON_SHAPE_NAME);
                }
                iconIds.Add(icon.Id);
            }

            UnSelectShapes();
            foreach (var iconId in iconIds)
            {
                var icon = GetShape(iconId);
                if (style == ShapeIconStyle.Style1)
                    continue;

                var margin = System.Math.Max(icon.Width, icon.Height) * BACKGROUND_MARGIN_FACTOR;
                var background = CreateOfficeShape(GetBackgroundType(style), icon.Left - margin, icon.Top - margin, icon.Width + 2 * margin, icon.Height + 2 * margin);
                background.Name = ICON_BACKGROUND_SHAPE_NAME;
                var isFilled = style <= ShapeIconStyle.Style4;
                background.FillVisible = isFilled ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                background.LineVisible = isFilled ? MsoTriState.msoFalse : MsoTriState.msoTrue;
                background.ZOrder(MsoZOrderCmd.msoSendToBack);
                GroupShapes(background, icon).Name = ICON_GROUP_SHAPE_NAME;
            }
        }

        private static MsoAutoShapeType GetBackgroundType(ShapeIconStyle style)
        {
            switch ((int)style % 3)
            {
                case 2:
                    return MsoAutoShapeType.msoShapeOval;
                case 0:
                    return MsoAutoShapeType.msoShapeRoundedRectangle;
                default:
                    return MsoAutoShapeType.msoShapeRectangle;
            }
        }
    }
}
