/*
 * Applies one fixed set of text, line and fill defaults to shapes. An Excel shape is wrapped in
 * ExcelShape and passed to the OfficeShape overload, so both kinds go through the same formatting
 * path. The lazily created single instance holds no state, and the static formatting methods do
 * not need it.
 */
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PuCommon.Model;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model
{
    class ShapeManager
    {
        /// <summary>
        /// Being volatile, together with the second null check inside the lock, keeps concurrent
        /// first calls from creating more than one instance.
        /// </summary>
        static volatile ShapeManager _instance;
        static readonly object Lock = new object();

        ShapeManager()
        {
            
        }

        public static ShapeManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        if (_instance == null)
                            _instance = new ShapeManager();
                    }
                }
                return _instance;
            }
        }

        internal static void SetDefaultValues(Shape shape)
        {
            SetDefaultValues(new ExcelShape(shape));
        }

        internal static void SetDefaultValues(OfficeShape shape)
        {
            shape.WordWrap = Microsoft.Office.Core.MsoTriState.msoFalse;
            shape.FontBold = Microsoft.Office.Core.MsoTriState.msoFalse;
            shape.FontItalic = Microsoft.Office.Core.MsoTriState.msoFalse;
            shape.FontUnderlineStyle = Microsoft.Office.Core.MsoTextUnderlineType.msoNoUnderline;


            shape.FontFillForeColor = ColorHelper.BLACK_COLOR;
            shape.ParagraphFormatAlignment = Microsoft.Office.Core.MsoParagraphAlignment.msoAlignCenter;

            // With auto-size off, the shape keeps its current size, and the anchors below center
            // the text inside it both ways.
            shape.AutoSize = Microsoft.Office.Core.MsoAutoSize.msoAutoSizeNone;
            shape.HorizontalAnchor = Microsoft.Office.Core.MsoHorizontalAnchor.msoAnchorCenter;
            shape.VerticalAnchor = Microsoft.Office.Core.MsoVerticalAnchor.msoAnchorMiddle;

            shape.LineDashStyle = Microsoft.Office.Core.MsoLineDashStyle.msoLineSolid;
            shape.LineForeColor = ColorHelper.BLACK_COLOR;
            shape.LineWeight = 0.25f;

            shape.FillSolid();

            shape.RemoveShapeEffects();
        }
    }
}
