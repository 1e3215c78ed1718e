/*
 * Describes a shape through abstract members that each application's subclass implements against
 * its own object model, so drawing code can set geometry, text, font, fill and line without
 * knowing the host. The few concrete members build on the abstract ones: HasText reads Text, and
 * the two alignment setters translate the add-in's own enums into Office anchor and paragraph
 * values and write them through the abstract properties.
 */
using System.Collections.Generic;
using Microsoft.Office.Core;
using PowerUser.Model.Office;
using PuCommon.Model;

namespace PowerUser.Model
{
    /// <summary>
    /// A shape of the Office document, whatever the application: geometry, text, font, fill and line,
    /// as the charts and icons draw them.
    /// </summary>
    public abstract class OfficeShape
    {
        public abstract int Id { get; }
        public abstract string Name { get; set; }
        public abstract float Left { get; set; }
        public abstract float Top { get; set; }
        public abstract float Width { get; set; }
        public abstract float Height { get; set; }
        public abstract MsoTriState Visible { get; set; }
        public abstract object Parent { get; }
        public abstract List<OfficeShape> GroupItems { get; }

        public abstract string AlternativeText { get; set; }
        public abstract string Text { get; set; }
        /// <summary>
        /// Null and empty text both give false.
        /// </summary>
        public bool HasText() => !string.IsNullOrEmpty(Text);
        public abstract MsoTriState WordWrap { get; set; }
        public abstract MsoAutoSize AutoSize { get; set; }
        public abstract bool TextFrameAutoSize { get; set; }
        public abstract MsoHorizontalAnchor HorizontalAnchor { get; set; }
        public abstract MsoVerticalAnchor VerticalAnchor { get; set; }
        public abstract MsoParagraphAlignment ParagraphFormatAlignment { get; set; }

        public abstract MsoTriState FontBold { get; set; }
        public abstract MsoTriState FontItalic { get; set; }
        public abstract float FontSize { get; set; }
        public abstract MsoTextUnderlineType FontUnderlineStyle { get; set; }
        public abstract PuColor FontFillForeColor { get; set; }

        public abstract PuColor FillForeColor { get; set; }
        public abstract float FillTransparency { get; set; }
        public abstract MsoTriState FillVisible { get; set; }
        public abstract void FillSolid();
        public abstract MsoLineDashStyle LineDashStyle { get; set; }
        public abstract PuColor LineForeColor { get; set; }
        public abstract float LineTransparency { get; set; }
        public abstract MsoTriState LineVisible { get; set; }
        public abstract float LineWeight { get; set; }

        public abstract void Delete();
        public abstract void Select(bool replace = true);
        public abstract void ZOrder(MsoZOrderCmd zOrderCmd);
        public abstract void RemoveMargins();
        public abstract void RemoveShapeEffects();
        public abstract void ConnectorFormatBeginConnect(OfficeShape shape, int connectionSite);
        public abstract void ConnectorFormatEndConnect(OfficeShape shape, int connectionSite);

        public void SetHorizontalAlignment(HorizontalAlignment alignment)
        {
            // Left and Right map directly, while Center and any other value fall to
            // msoAlignCenter; for example, HorizontalAlignment.Right writes msoAlignRight.
            ParagraphFormatAlignment = alignment == HorizontalAlignment.Left ? MsoParagraphAlignment.msoAlignLeft
                : alignment == HorizontalAlignment.Right ? MsoParagraphAlignment.msoAlignRight : MsoParagraphAlignment.msoAlignCenter;
        }

        public void SetVerticalAlignment(VerticalAlignment alignment)
        {
            // Top and Bottom map directly, while Middle and any other value give msoAnchorMiddle.
            VerticalAnchor = alignment == VerticalAlignment.Top ? MsoVerticalAnchor.msoAnchorTop
                : alignment == VerticalAlignment.Bottom ? MsoVerticalAnchor.msoAnchorBottom : MsoVerticalAnchor.msoAnchorMiddle;
        }

        /// <summary>
        /// Left abstract rather than mapped here, so each subclass applies Overflow or Clip in its
        /// own object model.
        /// </summary>
        public abstract void SetVerticalOverflow(VerticalOverflow overflow);
    }
}
