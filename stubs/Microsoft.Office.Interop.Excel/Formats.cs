// Stand-in for Microsoft.Office.Interop.Excel: the cell formats that a Range hands out (Interior, Font, Borders,
// Validation), reading and writing the held cells, and the display of a value through its number format.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public partial class Interior
    {
        // Excel's default 56-colour palette, as BGR values the way Excel's Color property reads them.
        internal static readonly int[] Palette =
        {
            0x000000, 0xFFFFFF, 0x0000FF, 0x00FF00, 0xFF0000, 0x00FFFF, 0xFF00FF, 0xFFFF00, 0x000080, 0x008000, 0x800000, 0x008080, 0x800080, 0x808000,
            0xC0C0C0, 0x808080, 0xFF9999, 0x663399, 0xCCFFFF, 0xFFFFCC, 0x660066, 0x8080FF, 0xCC6600, 0xFFCCCC, 0x800000, 0xFF00FF, 0x00FFFF, 0xFFFF00,
            0x800080, 0x000080, 0x808000, 0xFF0000, 0xFFCC00, 0xFFFFCC, 0xCCFFCC, 0x99FFFF, 0xFFCC99, 0xCC99FF, 0xFF99CC, 0x99CCFF, 0xFF6633, 0xCCCC33,
            0x00CC99, 0x00CCFF, 0x0099FF, 0x0066FF, 0x996666, 0x969696, 0x663300, 0x669933, 0x003300, 0x003333, 0x003399, 0x663399, 0x993333, 0x333333
        };

        readonly Range _range;
        internal Interior(Range range) { _range = range; }

        internal static int NearestIndex(int bgr)
        {
            Func<int, int, int> distance = (a, b) => Enumerable.Range(0, 3).Sum(i => Math.Abs(((a >> (8 * i)) & 0xFF) - ((b >> (8 * i)) & 0xFF)));
            return Enumerable.Range(0, Palette.Length).OrderBy(i => distance(Palette[i], bgr)).First() + 1;
        }

        /// <summary>The palette index of the fill (xlColorIndexNone when there is none); setting it sets the colour from the palette.</summary>
        public dynamic ColorIndex
        {
            get => _range.Uniform(c => c.InteriorColorIndex);
            set
            {
                int index = Convert.ToInt32(value);
                _range.SetAll(c => { c.InteriorColorIndex = index; c.InteriorColor = index > 0 && index <= Palette.Length ? Palette[index - 1] : (int?)null; });
            }
        }

        /// <summary>The fill colour (white when there is none); setting it sets the nearest palette index as well.</summary>
        public dynamic Color
        {
            get => _range.Uniform(c => (double)(c.InteriorColor ?? 0xFFFFFF));
            set
            {
                int bgr = Convert.ToInt32(value);
                _range.SetAll(c => { c.InteriorColor = bgr; c.InteriorColorIndex = NearestIndex(bgr); });
            }
        }

        public dynamic Pattern
        {
            get => _range.Uniform(c => c.InteriorColor == null ? (int)XlColorIndex.xlColorIndexNone : 1);
            // Only a value of none takes effect in this stub, clearing the fill; any other pattern
            // is ignored and reads back as 1 once a colour is set, unlike Excel, which stores and
            // returns the pattern assigned.
            set { if (Convert.ToInt32(value) == (int)XlColorIndex.xlColorIndexNone) ColorIndex = XlColorIndex.xlColorIndexNone; }
        }
    }

    public partial class Font
    {
        readonly Range _range;
        internal Font(Range range) { _range = range; }

        public dynamic Bold { get => _range.Uniform(c => c.Bold); set => _range.SetAll(c => c.Bold = Convert.ToBoolean(value)); }
        public dynamic Italic { get => _range.Uniform(c => c.Italic); set => _range.SetAll(c => c.Italic = Convert.ToBoolean(value)); }
        public dynamic Strikethrough { get => _range.Uniform(c => c.Strikethrough); set => _range.SetAll(c => c.Strikethrough = Convert.ToBoolean(value)); }
        public dynamic Underline { get => _range.Uniform(c => c.Underline); set => _range.SetAll(c => c.Underline = value is bool b ? (b ? 2 : -4142) : Convert.ToInt32(value)); }
        public dynamic Color { get => _range.Uniform(c => (double)c.FontColor); set => _range.SetAll(c => c.FontColor = Convert.ToInt32(value)); }
        /// <summary>
        /// The value indexes the palette directly, so only 1 to 56 are taken here; any other index
        /// throws an IndexOutOfRangeException in this stub, unlike Excel, which also accepts
        /// xlColorIndexAutomatic for a font.
        /// </summary>
        public dynamic ColorIndex { get => _range.Uniform(c => Interior.NearestIndex(c.FontColor)); set => _range.SetAll(c => c.FontColor = Interior.Palette[Convert.ToInt32(value) - 1]); }
        public dynamic Name { get => _range.Uniform(c => c.FontName); set => _range.SetAll(c => c.FontName = (string)value); }
        public dynamic Size { get => _range.Uniform(c => c.FontSize); set => _range.SetAll(c => c.FontSize = Convert.ToDouble(value)); }
    }

    /// <summary>Borders[Index]: the edges of the range as a whole (edges) or between its cells (inside), kept on the cells.</summary>
    public partial class Borders : IEnumerable
    {
        readonly Range _range;
        internal Borders(Range range) { _range = range; }

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public Border this[XlBordersIndex Index] => new Border(_range, Index);
        public Border Item(XlBordersIndex Index) => this[Index];
        public int Count => 6;

        public dynamic LineStyle
        {
            get => _range.Uniform(c => c.Borders == null ? (int)XlLineStyle.xlLineStyleNone : c.Borders.Values.Distinct().Count() == 1 && c.Borders.Count == 4 ? c.Borders.Values.First() : (int?)null);
            set { foreach (XlBordersIndex i in new[] { XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlEdgeRight, XlBordersIndex.xlInsideVertical, XlBordersIndex.xlInsideHorizontal }) this[i].LineStyle = value; }
        }

        public IEnumerator GetEnumerator() => new[] { XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlEdgeRight }.Select(i => this[i]).GetEnumerator();
    }

    public partial class Border
    {
        readonly Range _range;
        readonly XlBordersIndex _index;
        internal Border(Range range, XlBordersIndex index) { _range = range; _index = index; }

        /// <summary>
        /// These live only on this Border object, which the Borders indexer makes anew on every
        /// access, so a value set here reaches no cell and reads back as the default, unlike Excel,
        /// where weight and colour change the cells' border.
        /// </summary>
        public dynamic Weight { get; set; } = XlBorderWeight.xlThin;
        public dynamic Color { get; set; } = 0;
        public dynamic ColorIndex { get; set; } = XlColorIndex.xlColorIndexAutomatic;

        // Which cells carry the border, and on which of their sides.
        System.Collections.Generic.IEnumerable<(Cell Cell, XlBordersIndex Side)> Targets(bool create)
        {
            var a = _range.First;
            foreach (var p in _range.Positions())
            {
                XlBordersIndex? side = null;
                switch (_index)
                {
                    case XlBordersIndex.xlEdgeLeft: if (p.Column == a.C1) side = XlBordersIndex.xlEdgeLeft; break;
                    case XlBordersIndex.xlEdgeRight: if (p.Column == a.C2) side = XlBordersIndex.xlEdgeRight; break;
                    case XlBordersIndex.xlEdgeTop: if (p.Row == a.R1) side = XlBordersIndex.xlEdgeTop; break;
                    case XlBordersIndex.xlEdgeBottom: if (p.Row == a.R2) side = XlBordersIndex.xlEdgeBottom; break;
                    case XlBordersIndex.xlInsideVertical: if (p.Column > a.C1) side = XlBordersIndex.xlEdgeLeft; break;
                    case XlBordersIndex.xlInsideHorizontal: if (p.Row > a.R1) side = XlBordersIndex.xlEdgeTop; break;
                    default: side = _index; break;
                }
                var cell = side == null ? null : _range.Sheet.GetCell(p.Row, p.Column, create);
                if (side != null) yield return (cell ?? new Cell(), side.Value);
            }
        }

        public dynamic LineStyle
        {
            get
            {
                var styles = Targets(false).Select(t => t.Cell.Borders != null && t.Cell.Borders.TryGetValue(t.Side, out int s) ? s : (int)XlLineStyle.xlLineStyleNone).Distinct().ToList();
                return styles.Count == 1 ? (object)styles[0] : null;
            }
            set
            {
                int style = Convert.ToInt32(value);
                foreach (var t in Targets(true).ToList())
                {
                    if (style == (int)XlLineStyle.xlLineStyleNone) { t.Cell.Borders?.Remove(t.Side); if (t.Cell.Borders?.Count == 0) t.Cell.Borders = null; }
                    else { (t.Cell.Borders ?? (t.Cell.Borders = new System.Collections.Generic.Dictionary<XlBordersIndex, int>()))[t.Side] = style; }
                }
            }
        }
    }

    public partial class Validation
    {
        readonly Range _range;
        internal Validation(Range range) { _range = range; }

        ValidationRule Rule => _range.Sheet.GetCell(_range.Row, _range.Column, false)?.Validation ?? throw new COMException("Exception from HRESULT: 0x800A03EC");

        /// <summary>The validation type of the first cell; like Excel, reading it throws when the cell has no validation.</summary>
        public int Type => Rule.Type;
        public int AlertStyle => Rule.AlertStyle;
        public int Operator => Rule.Operator;
        public string Formula1 => Rule.Formula1;
        public string Formula2 => Rule.Formula2;
        public bool InCellDropdown { get => Rule.InCellDropdown; set => Rule.InCellDropdown = value; }
        public bool IgnoreBlank { get => Rule.IgnoreBlank; set => Rule.IgnoreBlank = value; }

        public void Add(XlDVType Type, object AlertStyle = null, object Operator = null, object Formula1 = null, object Formula2 = null)
        {
            // The new rule replaces whatever validation the cells held, whereas Excel raises an
            // error when Add is called on cells that already have validation and needs Delete
            // first.
            _range.SetAll(c => c.Validation = new ValidationRule
            {
                Type = (int)Type,
                AlertStyle = A1.IsMissing(AlertStyle) ? (int)XlDVAlertStyle.xlValidAlertStop : Convert.ToInt32(AlertStyle),
                Operator = A1.IsMissing(Operator) ? (int)XlFormatConditionOperator.xlBetween : Convert.ToInt32(Operator),
                Formula1 = A1.IsMissing(Formula1) ? null : Convert.ToString(Formula1, CultureInfo.InvariantCulture),
                Formula2 = A1.IsMissing(Formula2) ? null : Convert.ToString(Formula2, CultureInfo.InvariantCulture),
            });
        }

        public void Delete()
        {
            foreach (var cell in _range.HeldCells(false)) cell.Validation = null;
        }
    }

    internal static class NumberFormats
    {
        /// <summary>A value as Excel shows it: General, or a number, percentage or date format read as a .NET custom format.</summary>
        public static string Display(object value, string format)
        {
            if (value == null) return string.Empty;
            if (value is bool b) return b ? "TRUE" : "FALSE";
            if (string.IsNullOrEmpty(format) || format == "General" || format == "@")
            {
                if (value is double g) return g.ToString(Math.Abs(g) >= 1e11 || (g != 0 && Math.Abs(g) < 1e-9) ? "0.#####E+00" : "0.#########", CultureInfo.CurrentCulture);
                if (value is DateTime dt) return dt.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            // Only the first section of the format is read, so a section for negative numbers,
            // zero or text has no effect here, unlike Excel, which picks the section by the sign
            // or type of the value.
            string section = format.Split(';')[0].Replace("\\", string.Empty);
            try
            {
                if (value is DateTime date) return date.ToString(DateFormat(section), CultureInfo.CurrentCulture);
                if (value is double d)
                {
                    if (section.Contains("y") || section.Contains("d") || (section.Contains("m") && !section.Contains("0"))) return DateTime.FromOADate(d).ToString(DateFormat(section), CultureInfo.CurrentCulture);
                    return d.ToString(section, CultureInfo.CurrentCulture);
                }
            }
            catch (FormatException)
            {
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        // Excel writes months as m/mm/mmm and minutes only next to hours; .NET wants M for months.
        static string DateFormat(string excel) => System.Text.RegularExpressions.Regex.Replace(excel, "m+", m => m.Index > 0 && excel[m.Index - 1] == ':' ? m.Value : m.Value.ToUpperInvariant()).Replace("AM/PM", "tt");
    }
}
