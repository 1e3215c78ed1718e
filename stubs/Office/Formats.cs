// Stand-in for Office.dll (Microsoft.Office.Core): the shape and text formats (TextFrame2 and its parts, effects, fill, line)
// as plain holders of what is set, and the command bars that Excel's built-in commands run through.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public partial class ColorFormat
    {
        public int RGB { get; set; }
        /// <summary>
        /// Setting this leaves Type as it was, while Office switches a colour set by theme to
        /// msoColorTypeScheme.
        /// </summary>
        public int ObjectThemeColor { get; set; }
        public float TintAndShade { get; set; }
        public float Brightness { get; set; }
        public MsoColorType Type { get; set; } = MsoColorType.msoColorTypeRGB;
    }

    /// <summary>A document's theme; a new workbook carries the Office theme's colour scheme.</summary>
    public partial class OfficeTheme
    {
        public ThemeColorScheme ThemeColorScheme { get; } = new ThemeColorScheme();
    }

    public partial class ThemeColorScheme
    {
        // Office theme colours by MsoThemeColorSchemeIndex, RGB with red in the low byte as Office holds it.
        readonly ThemeColor[] _colors = Array.ConvertAll(new[] { 0x000000, 0xFFFFFF, 0x6A5444, 0xE7E6E6, 0xC47244, 0x317DED, 0xA5A5A5, 0x00C0FF, 0xD59B5B, 0x47AD70, 0xC16305, 0x724F95 }, rgb => new ThemeColor { RGB = rgb });

        public ThemeColor Colors(MsoThemeColorSchemeIndex Index) => _colors[(int)Index - 1];
    }

    public partial class ThemeColor
    {
        public int RGB { get; set; }
    }

    public partial class FillFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public ColorFormat ForeColor { get; } = new ColorFormat();
        public ColorFormat BackColor { get; } = new ColorFormat { RGB = 0xFFFFFF };
        public float Transparency { get; set; }
        public MsoFillType Type { get; set; } = MsoFillType.msoFillSolid;
        public void Solid() { Type = MsoFillType.msoFillSolid; Visible = MsoTriState.msoTrue; }
    }

    public partial class LineFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public ColorFormat ForeColor { get; } = new ColorFormat();
        public float Weight { get; set; } = 0.75f;
        public float Transparency { get; set; }
        public MsoLineDashStyle DashStyle { get; set; } = MsoLineDashStyle.msoLineSolid;
    }

    public partial class ShadowFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoFalse;
        public ColorFormat ForeColor { get; } = new ColorFormat();
        public float Transparency { get; set; }
    }

    public partial class ThreeDFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoFalse;
        public MsoBevelType BevelTopType { get; set; } = MsoBevelType.msoBevelNone;
        public MsoBevelType BevelBottomType { get; set; } = MsoBevelType.msoBevelNone;
        public float Z { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float RotationZ { get; set; }
        public float Depth { get; set; }
    }

    public partial class GlowFormat
    {
        public float Radius { get; set; }
        public float Transparency { get; set; }
        public ColorFormat Color { get; } = new ColorFormat();
    }

    public partial class ReflectionFormat
    {
        public MsoReflectionType Type { get; set; } = MsoReflectionType.msoReflectionTypeNone;
    }

    public partial class SoftEdgeFormat
    {
        public MsoSoftEdgeType Type { get; set; } = MsoSoftEdgeType.msoSoftEdgeTypeNone;
        public float Radius { get; set; }
    }

    public partial class Font2
    {
        public string Name { get; set; } = "Calibri";
        public float Size { get; set; } = 11;
        public MsoTriState Bold { get; set; } = MsoTriState.msoFalse;
        public MsoTriState Italic { get; set; } = MsoTriState.msoFalse;
        public MsoTextUnderlineType UnderlineStyle { get; set; } = MsoTextUnderlineType.msoNoUnderline;
        public FillFormat Fill { get; } = new FillFormat();
        public LineFormat Line { get; } = new LineFormat { Visible = MsoTriState.msoFalse };
        public GlowFormat Glow { get; } = new GlowFormat();
        public ReflectionFormat Reflection { get; } = new ReflectionFormat();
        public ShadowFormat Shadow { get; } = new ShadowFormat();
        public SoftEdgeFormat SoftEdge { get; } = new SoftEdgeFormat();
    }

    public partial class ParagraphFormat2
    {
        public MsoParagraphAlignment Alignment { get; set; } = MsoParagraphAlignment.msoAlignLeft;
    }

    public partial class TextRange2
    {
        public string Text { get; set; } = string.Empty;
        public Font2 Font { get; } = new Font2();
        public ParagraphFormat2 ParagraphFormat { get; } = new ParagraphFormat2();
        public int Length => Text.Length;
    }

    public partial class TextFrame2
    {
        public TextRange2 TextRange { get; } = new TextRange2();
        public ThreeDFormat ThreeD { get; } = new ThreeDFormat();
        public MsoWarpFormat WarpFormat { get; set; } = MsoWarpFormat.msoWarpFormat1;
        public MsoAutoSize AutoSize { get; set; } = MsoAutoSize.msoAutoSizeNone;
        public MsoTriState WordWrap { get; set; } = MsoTriState.msoTrue;
        public MsoVerticalAnchor VerticalAnchor { get; set; } = MsoVerticalAnchor.msoAnchorTop;
        public MsoHorizontalAnchor HorizontalAnchor { get; set; } = MsoHorizontalAnchor.msoAnchorNone;
        public MsoTextOrientation Orientation { get; set; } = MsoTextOrientation.msoTextOrientationHorizontal;
        public float MarginLeft { get; set; } = 7.2f;
        public float MarginRight { get; set; } = 7.2f;
        public float MarginTop { get; set; } = 3.6f;
        public float MarginBottom { get; set; } = 3.6f;
        public MsoTriState HasText => string.IsNullOrEmpty(TextRange.Text) ? MsoTriState.msoFalse : MsoTriState.msoTrue;
    }

    /// <summary>The host's command bars: built-in commands run by their idMso through handlers the host registers.</summary>
    public partial class CommandBars
    {
        /// <summary>
        /// This map is not part of Office's CommandBars: the host fills it with the commands the
        /// stub can run, and ids match without regard to case.
        /// </summary>
        public Dictionary<string, Action> Commands { get; } = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only registered ids run here, and any other id throws the COMException; Office runs any
        /// of its built-in commands by idMso.
        /// </summary>
        public void ExecuteMso(string idMso)
        {
            Action command;
            if (!Commands.TryGetValue(idMso, out command))
            {
                throw new System.Runtime.InteropServices.COMException("Method 'ExecuteMso' of object '_CommandBars' failed");
            }
            command();
        }

        /// <summary>
        /// This is true just for ids in the map, whereas Office reports whether the built-in
        /// command is enabled right now.
        /// </summary>
        public bool GetEnabledMso(string idMso) => Commands.ContainsKey(idMso);
    }
}
