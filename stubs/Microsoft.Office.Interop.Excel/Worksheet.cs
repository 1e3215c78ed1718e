// Stand-in for Microsoft.Office.Interop.Excel: a worksheet held in memory (cells with value, formula, number format,
// colours, font, alignment, borders and validation; merge areas; hidden rows and columns; row heights and column
// widths; shapes and charts). Formulas are kept as text and never evaluated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    internal sealed class Cell
    {
        public object Value;
        public string Formula;
        public bool IsArrayFormula;
        public string NumberFormat = "General";
        public int InteriorColorIndex = (int)XlColorIndex.xlColorIndexNone;
        public int? InteriorColor;
        public bool Bold, Italic, Strikethrough;
        public int Underline = (int)XlUnderlineStyle.xlUnderlineStyleNone;
        public int FontColor;
        public string FontName = "Calibri";
        public double FontSize = 11;
        public int HorizontalAlignment = (int)XlHAlign.xlHAlignGeneral;
        public int VerticalAlignment = (int)XlVAlign.xlVAlignBottom;
        public bool WrapText;
        public Dictionary<XlBordersIndex, int> Borders;
        public ValidationRule Validation;

        public bool IsEmpty => Value == null && Formula == null;
        public bool IsDefault => IsEmpty && NumberFormat == "General" && InteriorColorIndex == (int)XlColorIndex.xlColorIndexNone && !Bold && !Italic && Validation == null && Borders == null;

        public Cell Clone()
        {
            var copy = (Cell)MemberwiseClone();
            copy.Borders = Borders == null ? null : new Dictionary<XlBordersIndex, int>(Borders);
            return copy;
        }
    }

    internal sealed class ValidationRule
    {
        public int Type;
        public int AlertStyle = (int)XlDVAlertStyle.xlValidAlertStop;
        public int Operator = (int)XlFormatConditionOperator.xlBetween;
        public string Formula1, Formula2;
        public bool InCellDropdown = true, IgnoreBlank = true;
    }

    public partial class _Worksheet
    {
        internal readonly Dictionary<(int, int), Cell> CellStore = new Dictionary<(int, int), Cell>();
        internal readonly List<Area> MergeAreas = new List<Area>();
        internal readonly HashSet<int> HiddenRows = new HashSet<int>();
        internal readonly HashSet<int> HiddenColumns = new HashSet<int>();
        internal readonly Dictionary<int, double> RowHeights = new Dictionary<int, double>();
        internal readonly Dictionary<int, double> ColumnWidths = new Dictionary<int, double>();
        internal const double DefaultRowHeight = 15, DefaultColumnWidth = 8.43;

        internal _Worksheet(Workbook parent, string name)
        {
            Parent = parent;
            Name = name;
            Shapes = new Shapes(this);
            Range = new RangeIndexer((a, b) => get_Range(a, b));
        }

        public string Name { get; set; }
        /// <summary>
        /// CodeName here is always the tab name and follows renames; in Excel it is the sheet's
        /// name in the VBA project and stays when the tab is renamed.
        /// </summary>
        public string CodeName => Name;
        public dynamic Parent { get; }
        internal Workbook Workbook => (Workbook)Parent;
        public Application Application => Workbook.Application;
        public XlSheetVisibility Visible { get; set; } = XlSheetVisibility.xlSheetVisible;
        public int Index => Workbook.Sheets.IndexOf(this);
        public Shapes Shapes { get; }
        public Names Names => Workbook.Names;
        public bool ProtectContents { get; private set; }
        public bool DisplayPageBreaks { get; set; }
        /// <summary>
        /// Both standards are fixed here; in Excel StandardWidth can also be set, and both follow
        /// the workbook's standard font.
        /// </summary>
        public double StandardHeight => DefaultRowHeight;
        public double StandardWidth => DefaultColumnWidth;

        /// <summary>Range[Cell1, Cell2]: an address, a name, or the box spanning two ranges or addresses.</summary>
        public RangeIndexer Range { get; }
        public Range Cells => new Range(this, new Area(1, 1, A1.MaxRows, A1.MaxColumns));
        public Range Rows => new Range(this, new Area(1, 1, A1.MaxRows, A1.MaxColumns), RangeMode.Rows);
        public Range Columns => new Range(this, new Area(1, 1, A1.MaxRows, A1.MaxColumns), RangeMode.Columns);

        public Range get_Range(object Cell1, object Cell2 = null)
        {
            Range first = ResolveRange(Cell1);
            if (A1.IsMissing(Cell2))
            {
                return first;
            }
            Range second = ResolveRange(Cell2);
            Area a = first.Boxes[0], b = second.Boxes[0];
            return new Range(this, new Area(Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2)));
        }

        internal Range ResolveRange(object reference)
        {
            if (reference is Range range)
            {
                return range;
            }
            string text = Convert.ToString(reference);
            var areas = new List<Area>();
            _Worksheet sheet = this;
            foreach (var piece in text.Split(','))
            {
                string sheetName;
                string rest = A1.SplitSheet(piece.Trim(), out sheetName);
                if (sheetName != null)
                {
                    sheet = Workbook.Sheets.Find(sheetName) as _Worksheet ?? throw new System.Runtime.InteropServices.COMException("Exception from HRESULT: 0x800A03EC");
                }
                Area area;
                if (A1.TryParseArea(rest, out area))
                {
                    areas.Add(area);
                    continue;
                }
                var name = Workbook.Names.Find(rest.Trim());
                if (name?.RefersToRange is Range named)
                {
                    sheet = named.Worksheet;
                    areas.AddRange(named.Boxes);
                    continue;
                }
                throw new System.Runtime.InteropServices.COMException("Exception from HRESULT: 0x800A03EC");
            }
            return new Range(sheet, areas);
        }

        public Range UsedRange
        {
            get
            {
                // A merge area is used in full, its empty cells too.
                var used = CellStore.Where(pair => !pair.Value.IsDefault).Select(pair => pair.Key).Concat(MergeAreas.SelectMany(m => new[] { (m.R1, m.C1), (m.R2, m.C2) })).ToList();
                if (used.Count == 0)
                {
                    return new Range(this, new Area(1, 1, 1, 1));
                }
                return new Range(this, new Area(used.Min(k => k.Item1), used.Min(k => k.Item2), used.Max(k => k.Item1), used.Max(k => k.Item2)));
            }
        }

        internal Cell GetCell(int row, int column, bool create)
        {
            Cell cell;
            if (!CellStore.TryGetValue((row, column), out cell) && create)
            {
                cell = new Cell();
                CellStore[(row, column)] = cell;
            }
            return cell;
        }

        internal double RowHeight(int row) => HiddenRows.Contains(row) ? 0 : (RowHeights.TryGetValue(row, out double h) ? h : DefaultRowHeight);

        internal double ColumnWidthChars(int column) => ColumnWidths.TryGetValue(column, out double w) ? w : DefaultColumnWidth;

        /// <summary>Width in points of a column given in characters of the standard font (7 pixels each plus 5 of padding).</summary>
        internal double ColumnWidthPoints(int column) => HiddenColumns.Contains(column) ? 0 : (ColumnWidthChars(column) * 7 + 5) * 0.75;

        internal double TopOf(int row)
        {
            double top = (row - 1) * DefaultRowHeight;
            foreach (var r in RowHeights.Keys.Concat(HiddenRows).Distinct().Where(r => r < row))
            {
                top += RowHeight(r) - DefaultRowHeight;
            }
            return top;
        }

        internal double LeftOf(int column)
        {
            double defaultWidth = (DefaultColumnWidth * 7 + 5) * 0.75;
            double left = (column - 1) * defaultWidth;
            foreach (var c in ColumnWidths.Keys.Concat(HiddenColumns).Distinct().Where(c => c < column))
            {
                left += ColumnWidthPoints(c) - defaultWidth;
            }
            return left;
        }

        public void Activate()
        {
            Workbook.Activate();
            if (Workbook.ActiveSheet == this) return;
            Workbook.ActiveSheet = this;
            Application.OnSheetActivate(this);
            Application.SetSelection(Application.ActiveWindowFor(this).SelectionOf(this));
        }

        /// <summary>
        /// Replace is ignored and the sheet is only activated; in Excel, Replace set to false adds
        /// the sheet to the sheets already selected.
        /// </summary>
        public void Select(object Replace = null) => Activate();

        /// <summary>
        /// The sheet is removed at once, with no confirmation prompt and no check that another
        /// visible sheet remains, both of which Excel makes.
        /// </summary>
        public void Delete()
        {
            Workbook.Sheets.Remove(this);
        }

        /// <summary>
        /// The password is ignored, so Unprotect always succeeds here, whereas Excel refuses a
        /// wrong password; only ProtectContents is kept of Excel's protection settings.
        /// </summary>
        public void Protect(object Password = null) => ProtectContents = true;

        public void Unprotect(object Password = null) => ProtectContents = false;

        /// <summary>Pastes what the application last copied: cells at the selection, or a copied picture as a new picture shape.</summary>
        public void Paste(object Destination = null, object Link = null)
        {
            var clip = Application.Clipboard;
            if (clip is Range copied)
            {
                Range target = A1.IsMissing(Destination) ? Application.ActiveCellOf(this) : ResolveRange(Destination);
                target.PasteFrom(copied, XlPasteType.xlPasteAll, false, false);
                return;
            }
            if (clip is ClipboardPicture picture)
            {
                Range target = A1.IsMissing(Destination) ? Application.ActiveCellOf(this) : ResolveRange(Destination);
                var shape = Shapes.AddNew(Microsoft.Office.Core.MsoShapeType.msoPicture, "Picture", (float)target.Left, (float)target.Top, picture.Width, picture.Height);
                shape.Select();
                return;
            }
            throw new System.Runtime.InteropServices.COMException("Paste method of Worksheet class failed");
        }

        /// <summary>
        /// Index is ignored and the whole collection is returned; in Excel an index returns one
        /// ChartObject.
        /// </summary>
        public ChartObjects ChartObjects(object Index = null)
        {
            var charts = new ChartObjects(this);
            return charts;
        }
    }

    public partial class Worksheet : _Worksheet
    {
        internal Worksheet(Workbook parent, string name) : base(parent, name) { }
    }

    /// <summary>A parameterized property such as Range[Cell1, Cell2], written as an indexer.</summary>
    public partial class RangeIndexer
    {
        readonly Func<object, object, Range> _get;
        internal RangeIndexer(Func<object, object, Range> get) { _get = get; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Range this[object Cell1, object Cell2 = null] => _get(Cell1, Cell2);
    }
}
