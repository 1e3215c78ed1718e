/*
 * Wraps an Excel interop Shape as an OfficeShape, passing each member straight to the matching
 * part of the COM object. Text settings go through TextFrame2, except TextFrameAutoSize, margins
 * and vertical overflow, which use the older TextFrame. Colours are converted at the boundary
 * between PuColor and Office's packed RGB integer. Nothing is cached, so every read and write
 * reaches Excel at once. GroupItems and the connector methods pass other shapes across as
 * ExcelShape wrappers.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Office;
using PuCommon.Model;

namespace PowerUser.Model
{
    /// <summary>
    /// An Excel shape as an OfficeShape. Colours go between PuColor and Office's RGB number (red in the
    /// low byte).
    /// </summary>
    public class ExcelShape : OfficeShape
    {
        public Shape Shape { get; }

        public ExcelShape(Shape shape)
        {
            Shape = shape;
        }

        /// <summary>
        /// Unpacks Office's number: 33023 is 0x0080FF, which gives red 255, green 128 and blue 0.
        /// Color.FromArgb with three values sets alpha to 255.
        /// </summary>
        static PuColor ToPuColor(int rgb) => new PuColor(Color.FromArgb(rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF));
        /// <summary>
        /// Packs the other way, so red 255, green 128 and blue 0 give 255 | 32768 = 33023; the
        /// colour's alpha is dropped.
        /// </summary>
        static int ToRgb(PuColor color) => color.Color.R | (color.Color.G << 8) | (color.Color.B << 16);

        public override int Id => Shape.ID;
        public override string Name { get => Shape.Name; set => Shape.Name = value; }
        public override float Left { get => Shape.Left; set => Shape.Left = value; }
        public override float Top { get => Shape.Top; set => Shape.Top = value; }
        public override float Width { get => Shape.Width; set => Shape.Width = value; }
        public override float Height { get => Shape.Height; set => Shape.Height = value; }
        public override MsoTriState Visible { get => Shape.Visible; set => Shape.Visible = value; }
        public override object Parent => Shape.Parent;
        /// <summary>
        /// Each read builds a new list of new wrappers, so two reads give different ExcelShape
        /// objects for the same shapes.
        /// </summary>
        public override List<OfficeShape> GroupItems => Shape.GroupItems.Cast<Shape>().Select(s => (OfficeShape)new ExcelShape(s)).ToList();

        public override string AlternativeText { get => Shape.AlternativeText; set => Shape.AlternativeText = value; }
        public override string Text { get => Shape.TextFrame2.TextRange.Text; set => Shape.TextFrame2.TextRange.Text = value; }
        public override MsoTriState WordWrap { get => Shape.TextFrame2.WordWrap; set => Shape.TextFrame2.WordWrap = value; }
        public override MsoAutoSize AutoSize { get => Shape.TextFrame2.AutoSize; set => Shape.TextFrame2.AutoSize = value; }
        /// <summary>
        /// This reads the older TextFrame as a bool, a setting separate from the TextFrame2
        /// AutoSize above, which uses MsoAutoSize.
        /// </summary>
        public override bool TextFrameAutoSize { get => Shape.TextFrame.AutoSize; set => Shape.TextFrame.AutoSize = value; }
        public override MsoHorizontalAnchor HorizontalAnchor { get => Shape.TextFrame2.HorizontalAnchor; set => Shape.TextFrame2.HorizontalAnchor = value; }
        public override MsoVerticalAnchor VerticalAnchor { get => Shape.TextFrame2.VerticalAnchor; set => Shape.TextFrame2.VerticalAnchor = value; }
        public override MsoParagraphAlignment ParagraphFormatAlignment { get => Shape.TextFrame2.TextRange.ParagraphFormat.Alignment; set => Shape.TextFrame2.TextRange.ParagraphFormat.Alignment = value; }

        public override MsoTriState FontBold { get => Shape.TextFrame2.TextRange.Font.Bold; set => Shape.TextFrame2.TextRange.Font.Bold = value; }
        public override MsoTriState FontItalic { get => Shape.TextFrame2.TextRange.Font.Italic; set => Shape.TextFrame2.TextRange.Font.Italic = value; }
        public override float FontSize { get => Shape.TextFrame2.TextRange.Font.Size; set => Shape.TextFrame2.TextRange.Font.Size = value; }
        public override MsoTextUnderlineType FontUnderlineStyle { get => Shape.TextFrame2.TextRange.Font.UnderlineStyle; set => Shape.TextFrame2.TextRange.Font.UnderlineStyle = value; }
        /// <summary>
        /// The font, fill and line colours all pass through ToPuColor and ToRgb, so only red, green
        /// and blue survive a round trip.
        /// </summary>
        public override PuColor FontFillForeColor { get => ToPuColor(Shape.TextFrame2.TextRange.Font.Fill.ForeColor.RGB); set => Shape.TextFrame2.TextRange.Font.Fill.ForeColor.RGB = ToRgb(value); }

        public override PuColor FillForeColor { get => ToPuColor(Shape.Fill.ForeColor.RGB); set => Shape.Fill.ForeColor.RGB = ToRgb(value); }
        public override float FillTransparency { get => Shape.Fill.Transparency; set => Shape.Fill.Transparency = value; }
        public override MsoTriState FillVisible { get => Shape.Fill.Visible; set => Shape.Fill.Visible = value; }
        public override void FillSolid() => Shape.Fill.Solid();
        public override MsoLineDashStyle LineDashStyle { get => Shape.Line.DashStyle; set => Shape.Line.DashStyle = value; }
        public override PuColor LineForeColor { get => ToPuColor(Shape.Line.ForeColor.RGB); set => Shape.Line.ForeColor.RGB = ToRgb(value); }
        public override float LineTransparency { get => Shape.Line.Transparency; set => Shape.Line.Transparency = value; }
        public override MsoTriState LineVisible { get => Shape.Line.Visible; set => Shape.Line.Visible = value; }
        public override float LineWeight { get => Shape.Line.Weight; set => Shape.Line.Weight = value; }

        public override void Delete() => Shape.Delete();
        public override void Select(bool replace = true) => Shape.Select(replace);
        public override void ZOrder(MsoZOrderCmd zOrderCmd) => Shape.ZOrder(zOrderCmd);

        public override void RemoveMargins()
        {
            // The chained assignment sets the bottom, left, right and top margins to 0.
            Shape.TextFrame.MarginBottom = Shape.TextFrame.MarginLeft = Shape.TextFrame.MarginRight = Shape.TextFrame.MarginTop = 0;
        }

        /// <summary>
        /// Takes away glow, reflection, shadow, soft edges and 3-D, on the shape and on its text.
        /// </summary>
        public override void RemoveShapeEffects()
        {
            // Each shape effect is switched off through its own property: glow by a zero radius,
            // reflection and soft edges by their None types, shadow and 3-D by hiding them, and
            // both bevels by msoBevelNone.
            Shape.Glow.Radius = 0;
            Shape.Reflection.Type = MsoReflectionType.msoReflectionTypeNone;
            Shape.Shadow.Visible = MsoTriState.msoFalse;
            Shape.SoftEdge.Type = MsoSoftEdgeType.msoSoftEdgeTypeNone;
            Shape.ThreeD.Visible = MsoTriState.msoFalse;
            Shape.ThreeD.BevelTopType = Shape.ThreeD.BevelBottomType = MsoBevelType.msoBevelNone;
            // The text has its own reflection, glow and shadow, separate from the shape's, so they
            // are cleared again on the font.
            var font = Shape.TextFrame2.TextRange.Font;
            font.Reflection.Type = MsoReflectionType.msoReflectionTypeNone;
            font.Glow.Radius = 0;
            font.Shadow.Visible = MsoTriState.msoFalse;
            // The text's 3-D is reset by zeroing its depth and its three rotations and by removing
            // both bevels.
            var threeD = Shape.TextFrame2.ThreeD;
            threeD.Z = threeD.RotationX = threeD.RotationY = threeD.RotationZ = 0;
            threeD.BevelTopType = threeD.BevelBottomType = MsoBevelType.msoBevelNone;
            Shape.TextFrame2.WarpFormat = MsoWarpFormat.msoWarpFormat1;
        }

        /// <summary>
        /// The other shape must be an ExcelShape, because its interop Shape is taken out and passed
        /// to Excel; any other OfficeShape throws InvalidCastException.
        /// </summary>
        public override void ConnectorFormatBeginConnect(OfficeShape shape, int connectionSite) => Shape.ConnectorFormat.BeginConnect(((ExcelShape)shape).Shape, connectionSite);
        public override void ConnectorFormatEndConnect(OfficeShape shape, int connectionSite) => Shape.ConnectorFormat.EndConnect(((ExcelShape)shape).Shape, connectionSite);

        public override void SetVerticalOverflow(VerticalOverflow overflow)
        {
            // Only Clip maps to clipping; every other VerticalOverflow value becomes overflow.
            Shape.TextFrame.VerticalOverflow = overflow == VerticalOverflow.Clip ? XlOartVerticalOverflow.xlOartVerticalOverflowClip : XlOartVerticalOverflow.xlOartVerticalOverflowOverflow;
        }
    }
}
