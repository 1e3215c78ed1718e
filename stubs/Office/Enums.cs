// Stand-in for Office.dll (Microsoft.Office.Core): the Office enums that the Excel add-in uses, with Office's values.
namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoCTrue = 1, msoTriStateToggle = -3, msoTriStateMixed = -2 }
    /// <summary>
    /// Only these shapes are named here, while Office's enum has many more; any other shape value
    /// still casts to this type but shows only as a number.
    /// </summary>
    public enum MsoAutoShapeType { msoShapeMixed = -2, msoShapeRectangle = 1, msoShapeParallelogram = 2, msoShapeTrapezoid = 3, msoShapeDiamond = 4, msoShapeRoundedRectangle = 5, msoShapeOctagon = 6, msoShapeIsoscelesTriangle = 7, msoShapeRightTriangle = 8, msoShapeOval = 9, msoShapeRightArrow = 33, msoShapeLeftArrow = 34, msoShapeUpArrow = 35, msoShapeDownArrow = 36, msoShapeChevron = 52, msoShapePentagon = 51, msoShapeNotPrimitive = 138 }
    public enum MsoAutoSize { msoAutoSizeMixed = -2, msoAutoSizeNone = 0, msoAutoSizeShapeToFitText = 1, msoAutoSizeTextToFitShape = 2 }
    public enum MsoBevelType { msoBevelTypeMixed = -2, msoBevelNone = 1, msoBevelRelaxedInset = 2, msoBevelCircle = 3, msoBevelSlope = 4 }
    public enum MsoConnectorType { msoConnectorTypeMixed = -2, msoConnectorStraight = 1, msoConnectorElbow = 2, msoConnectorCurve = 3 }
    public enum MsoHorizontalAnchor { msoHorizontalAnchorMixed = -2, msoAnchorNone = 1, msoAnchorCenter = 2 }
    public enum MsoVerticalAnchor { msoVerticalAnchorMixed = -2, msoAnchorTop = 1, msoAnchorTopBaseline = 2, msoAnchorMiddle = 3, msoAnchorBottom = 4, msoAnchorBottomBaseLine = 5 }
    public enum MsoParagraphAlignment { msoAlignMixed = -2, msoAlignLeft = 1, msoAlignCenter = 2, msoAlignRight = 3, msoAlignJustify = 4, msoAlignDistribute = 5 }
    public enum MsoTextOrientation { msoTextOrientationMixed = -2, msoTextOrientationHorizontal = 1, msoTextOrientationUpward = 2, msoTextOrientationDownward = 3, msoTextOrientationVerticalFarEast = 4, msoTextOrientationVertical = 5 }
    public enum MsoLineDashStyle { msoLineDashStyleMixed = -2, msoLineSolid = 1, msoLineSquareDot = 2, msoLineRoundDot = 3, msoLineDash = 4, msoLineDashDot = 5, msoLineLongDash = 7 }
    public enum MsoLineStyle { msoLineStyleMixed = -2, msoLineSingle = 1, msoLineThinThin = 2 }
    public enum MsoThemeColorSchemeIndex { msoThemeDark1 = 1, msoThemeLight1 = 2, msoThemeDark2 = 3, msoThemeLight2 = 4, msoThemeAccent1 = 5, msoThemeAccent2 = 6, msoThemeAccent3 = 7, msoThemeAccent4 = 8, msoThemeAccent5 = 9, msoThemeAccent6 = 10, msoThemeHyperlink = 11, msoThemeFollowedHyperlink = 12 }
    public enum MsoArrowheadStyle { msoArrowheadStyleMixed = -2, msoArrowheadNone = 1, msoArrowheadTriangle = 2 }
    public enum MsoTextUnderlineType { msoUnderlineMixed = -2, msoNoUnderline = 0, msoUnderlineWords = 1, msoUnderlineSingleLine = 2, msoUnderlineDoubleLine = 3 }
    public enum MsoReflectionType { msoReflectionTypeMixed = -2, msoReflectionTypeNone = 0, msoReflectionType1 = 1 }
    public enum MsoSoftEdgeType { msoSoftEdgeTypeMixed = -2, msoSoftEdgeTypeNone = 0, msoSoftEdgeType1 = 1 }
    public enum MsoWarpFormat { msoWarpFormatMixed = -2, msoWarpFormat1 = 0, msoWarpFormat2 = 1 }
    public enum MsoZOrderCmd { msoBringToFront = 0, msoSendToBack = 1, msoBringForward = 2, msoSendBackward = 3, msoBringInFrontOfText = 4, msoSendBehindText = 5 }
    /// <summary>
    /// Office also names further kinds, such as embedded OLE objects and media, that are missing
    /// here.
    /// </summary>
    public enum MsoShapeType { msoShapeTypeMixed = -2, msoAutoShape = 1, msoCallout = 2, msoChart = 3, msoComment = 4, msoFreeform = 5, msoGroup = 6, msoFormControl = 8, msoLine = 9, msoPicture = 13, msoTextBox = 17, msoSlicer = 25 }
    public enum MsoFillType { msoFillMixed = -2, msoFillSolid = 1, msoFillPatterned = 2, msoFillGradient = 3, msoFillTextured = 4, msoFillBackground = 5, msoFillPicture = 6 }
    public enum MsoColorType { msoColorTypeMixed = -2, msoColorTypeRGB = 1, msoColorTypeScheme = 2 }
    public enum MsoAlignCmd { msoAlignLefts = 0, msoAlignCenters = 1, msoAlignRights = 2, msoAlignTops = 3, msoAlignMiddles = 4, msoAlignBottoms = 5 }
    public enum MsoDistributeCmd { msoDistributeHorizontally = 0, msoDistributeVertically = 1 }
    public enum MsoFlipCmd { msoFlipHorizontal = 0, msoFlipVertical = 1 }
    public enum MsoScaleFrom { msoScaleFromTopLeft = 0, msoScaleFromMiddle = 1, msoScaleFromBottomRight = 2 }
    public enum MsoCTPDockPosition { msoCTPDockPositionLeft = 0, msoCTPDockPositionTop = 1, msoCTPDockPositionRight = 2, msoCTPDockPositionBottom = 3, msoCTPDockPositionFloating = 4 }
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }
}
