// Stand-in for Microsoft.Office.Interop.Excel: Range over the cells a worksheet holds in memory. Parameterized
// properties (Address[...], Offset[r, c], End[dir], Cells[r, c]) are indexers; values come back as Excel's COM
// interop hands them out (dynamic, object[,] based at 1 for several cells).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    internal enum RangeMode { Cells, Rows, Columns }

    public partial class Range : IEnumerable
    {
        internal readonly _Worksheet Sheet;
        internal readonly List<Area> Boxes;
        internal readonly RangeMode Mode;

        internal Range(_Worksheet sheet, Area area, RangeMode mode = RangeMode.Cells) : this(sheet, new List<Area> { area }, mode) { }

        internal Range(_Worksheet sheet, List<Area> areas, RangeMode mode = RangeMode.Cells)
        {
            Sheet = sheet;
            Boxes = areas;
            Mode = mode;
            Address = new RangeAddress(this);
            Offset = new RangeOffset(this);
            Resize = new RangeResize(this);
            End = new RangeEnd(this);
        }

        internal Area First => Boxes[0];
        public Application Application => Sheet.Application;
        public dynamic Parent => Sheet;
        public Worksheet Worksheet => (Worksheet)Sheet;
        public int Row => First.R1;
        public int Column => First.C1;

        public int Count => checked((int)CountLarge);
        public long CountLarge => Mode == RangeMode.Rows ? Boxes.Sum(a => (long)a.Rows) : Mode == RangeMode.Columns ? Boxes.Sum(a => (long)a.Columns) : Boxes.Sum(a => a.Count);

        /// <summary>Cells[RowIndex, ColumnIndex] and Item: by row and column from the first cell, or by position (row by row); Rows[i] and Columns[i] by row or column.</summary>
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get => Item(RowIndex, ColumnIndex);
            set => Item(RowIndex, ColumnIndex).Value = value;
        }

        internal Range Item(object RowIndex, object ColumnIndex)
        {
            Area a = First;
            if (RowIndex is string text && A1.IsMissing(ColumnIndex))
            {
                var relative = Sheet.ResolveRange(text).First;
                return new Range(Sheet, new Area(a.R1 + relative.R1 - 1, a.C1 + relative.C1 - 1, a.R1 + relative.R2 - 1, a.C1 + relative.C2 - 1));
            }
            int index = Convert.ToInt32(RowIndex);
            if (Mode == RangeMode.Rows)
            {
                return new Range(Sheet, new Area(a.R1 + index - 1, a.C1, a.R1 + index - 1, a.C2));
            }
            if (Mode == RangeMode.Columns)
            {
                return new Range(Sheet, new Area(a.R1, a.C1 + index - 1, a.R2, a.C1 + index - 1));
            }
            if (A1.IsMissing(ColumnIndex))
            {
                return CellAt(a.R1 + (index - 1) / a.Columns, a.C1 + (index - 1) % a.Columns);
            }
            int column = ColumnIndex is string letters ? A1.ColumnNumber(letters) : Convert.ToInt32(ColumnIndex);
            return CellAt(a.R1 + index - 1, a.C1 + column - 1);
        }

        Range CellAt(int row, int column) => new Range(Sheet, new Area(row, column, row, column));

        public Range Cells => new Range(Sheet, Boxes);
        public Range Rows => new Range(Sheet, Boxes, RangeMode.Rows);
        public Range Columns => new Range(Sheet, Boxes, RangeMode.Columns);
        public Range EntireRow => new Range(Sheet, Boxes.Select(a => new Area(a.R1, 1, a.R2, A1.MaxColumns)).ToList());
        public Range EntireColumn => new Range(Sheet, Boxes.Select(a => new Area(1, a.C1, A1.MaxRows, a.C2)).ToList(), RangeMode.Columns);
        public Areas Areas => new Areas(this);
        /// <summary>
        /// This stub gives the sheet's whole used range, wherever the range lies, unlike Excel,
        /// which gives only the block of filled cells around the range, bounded by empty rows and
        /// columns.
        /// </summary>
        public Range CurrentRegion => Sheet.UsedRange;

        /// <summary>Address[RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo]; reads as "$A$1" on its own.</summary>
        public RangeAddress Address { get; }
        public RangeOffset Offset { get; }
        public RangeResize Resize { get; }
        public RangeEnd End { get; }

        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null)
        {
            bool rowAbs = A1.IsMissing(RowAbsolute) || Convert.ToBoolean(RowAbsolute);
            bool columnAbs = A1.IsMissing(ColumnAbsolute) || Convert.ToBoolean(ColumnAbsolute);
            Range relativeTo = RelativeTo as Range;
            int baseRow = relativeTo?.Row ?? 1, baseColumn = relativeTo?.Column ?? 1;
            string address = string.Join(",", Boxes.Select(a => ReferenceStyle == XlReferenceStyle.xlA1 ? A1.Address(a, rowAbs, columnAbs) : A1.AddressR1C1(a, rowAbs, columnAbs, baseRow, baseColumn)));
            if (!A1.IsMissing(External) && Convert.ToBoolean(External))
            {
                address = "'[" + Sheet.Workbook.Name + "]" + Sheet.Name.Replace("'", "''") + "'!" + address;
            }
            return address;
        }

        public string AddressLocal => get_Address();

        public Range get_Offset(object RowOffset = null, object ColumnOffset = null)
        {
            int dr = A1.IsMissing(RowOffset) ? 0 : Convert.ToInt32(RowOffset), dc = A1.IsMissing(ColumnOffset) ? 0 : Convert.ToInt32(ColumnOffset);
            return new Range(Sheet, Boxes.Select(a => new Area(a.R1 + dr, a.C1 + dc, a.R2 + dr, a.C2 + dc)).ToList(), Mode);
        }

        public Range get_Resize(object RowSize = null, object ColumnSize = null)
        {
            Area a = First;
            int rows = A1.IsMissing(RowSize) ? a.Rows : Convert.ToInt32(RowSize), columns = A1.IsMissing(ColumnSize) ? a.Columns : Convert.ToInt32(ColumnSize);
            return new Range(Sheet, new Area(a.R1, a.C1, a.R1 + rows - 1, a.C1 + columns - 1), Mode);
        }

        public Range get_Range(object Cell1, object Cell2 = null)
        {
            Range inner = Sheet.get_Range(Cell1, Cell2);
            return get_Offset(0, 0).Item(1, 1).get_Offset(inner.Row - 1, inner.Column - 1).get_Resize(inner.First.Rows, inner.First.Columns);
        }

        /// <summary>End[Direction]: where Ctrl+arrow stops, at the edge of a block of filled cells.</summary>
        public Range get_End(XlDirection Direction)
        {
            int dr = Direction == XlDirection.xlDown ? 1 : Direction == XlDirection.xlUp ? -1 : 0;
            int dc = Direction == XlDirection.xlToRight ? 1 : Direction == XlDirection.xlToLeft ? -1 : 0;
            int r = First.R1, c = First.C1;
            Func<int, int, bool> inside = (rr, cc) => rr >= 1 && rr <= A1.MaxRows && cc >= 1 && cc <= A1.MaxColumns;
            Func<int, int, bool> filled = (rr, cc) => !(Sheet.GetCell(rr, cc, false)?.IsEmpty ?? true);
            if (filled(r, c) && inside(r + dr, c + dc) && filled(r + dr, c + dc))
            {
                while (inside(r + dr, c + dc) && filled(r + dr, c + dc)) { r += dr; c += dc; }
            }
            else
            {
                var keys = Sheet.CellStore.Where(p => !p.Value.IsEmpty).Select(p => p.Key)
                    .Where(k => dr != 0 ? k.Item2 == c && Math.Sign(k.Item1 - r) == dr : k.Item1 == r && Math.Sign(k.Item2 - c) == dc).ToList();
                if (keys.Count == 0)
                {
                    r = dr > 0 ? A1.MaxRows : dr < 0 ? 1 : r;
                    c = dc > 0 ? A1.MaxColumns : dc < 0 ? 1 : c;
                }
                else
                {
                    var next = dr + dc > 0 ? keys.OrderBy(k => k.Item1 + k.Item2).First() : keys.OrderByDescending(k => k.Item1 + k.Item2).First();
                    r = next.Item1; c = next.Item2;
                }
            }
            return CellAt(r, c);
        }

        /// <summary>The cells in Excel's order: area by area, row by row (Rows and Columns modes give whole rows or columns).</summary>
        public IEnumerator GetEnumerator()
        {
            foreach (var area in Boxes)
            {
                if (Mode == RangeMode.Rows)
                {
                    for (int r = area.R1; r <= area.R2; r++) yield return new Range(Sheet, new Area(r, area.C1, r, area.C2));
                    continue;
                }
                if (Mode == RangeMode.Columns)
                {
                    for (int c = area.C1; c <= area.C2; c++) yield return new Range(Sheet, new Area(area.R1, c, area.R2, c));
                    continue;
                }
                // Whole rows, columns or sheets are walked only as far as the used range reaches.
                Area walk = area;
                if (area.Count > 1000000)
                {
                    var used = Sheet.UsedRange.First;
                    walk = new Area(area.R1, area.C1, Math.Min(area.R2, Math.Max(used.R2, area.R1)), Math.Min(area.C2, Math.Max(used.C2, area.C1)));
                }
                for (int r = walk.R1; r <= walk.R2; r++)
                    for (int c = walk.C1; c <= walk.C2; c++)
                        yield return CellAt(r, c);
            }
        }

        internal IEnumerable<(int Row, int Column)> Positions()
        {
            foreach (Range cell in new Range(Sheet, Boxes))
            {
                yield return (cell.First.R1, cell.First.C1);
            }
        }

        internal IEnumerable<Cell> HeldCells(bool create) => Positions().Select(p => Sheet.GetCell(p.Row, p.Column, create)).Where(c => c != null);

        /// <summary>One value when every cell agrees, null when they differ (as Excel reports mixed properties).</summary>
        internal object Uniform<T>(Func<Cell, T> read)
        {
            object result = null;
            bool first = true;
            foreach (var p in Positions())
            {
                object value = read(Sheet.GetCell(p.Row, p.Column, false) ?? new Cell());
                if (first) { result = value; first = false; }
                else if (!Equals(result, value)) { return null; }
            }
            return result;
        }

        internal void SetAll(Action<Cell> write)
        {
            foreach (var cell in HeldCells(true)) write(cell);
        }

        static object Normalize(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s when s.Length == 0: return null;
                case string s when s.StartsWith("'"): return s.Substring(1);
                case string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d): return d;
                case int _: case long _: case short _: case float _: case decimal _: case byte _: return Convert.ToDouble(value);
                default: return value;
            }
        }

        void WriteValue(Cell cell, object value, int rowOffset, int columnOffset)
        {
            if (value is string s && s.StartsWith("=") && s.Length > 1)
            {
                cell.Formula = A1.ShiftFormula(s, rowOffset, columnOffset);
                cell.Value = null;
                return;
            }
            cell.Formula = null;
            cell.IsArrayFormula = false;
            cell.Value = Normalize(value);
        }

        void Write(object value, Action<Cell, object, int, int> write)
        {
            WriteCells(value, write);
            Application.OnSheetChange(Sheet, this);
        }

        void WriteCells(object value, Action<Cell, object, int, int> write)
        {
            Area a = First;
            if (value is Array array && array.Rank == 2)
            {
                int lr = array.GetLowerBound(0), lc = array.GetLowerBound(1);
                for (int r = 0; r < Math.Min(a.Rows, array.GetLength(0)); r++)
                    for (int c = 0; c < Math.Min(a.Columns, array.GetLength(1)); c++)
                        write(Sheet.GetCell(a.R1 + r, a.C1 + c, true), array.GetValue(lr + r, lc + c), 0, 0);
                return;
            }
            foreach (var p in Positions())
            {
                write(Sheet.GetCell(p.Row, p.Column, true), value, p.Row - a.R1, p.Column - a.C1);
            }
        }

        object Read(Func<Cell, object> read)
        {
            Area a = First;
            if (a.Count == 1)
            {
                return read(Sheet.GetCell(a.R1, a.C1, false) ?? new Cell());
            }
            var values = Array.CreateInstance(typeof(object), new[] { a.Rows, a.Columns }, new[] { 1, 1 });
            foreach (var p in Positions().Where(p => a.Contains(p.Row, p.Column)))
            {
                values.SetValue(read(Sheet.GetCell(p.Row, p.Column, false) ?? new Cell()), p.Row - a.R1 + 1, p.Column - a.C1 + 1);
            }
            return values;
        }

        public dynamic Value
        {
            get => Read(c => c.Value);
            set => Write((object)value, WriteValue);
        }

        public dynamic Value2
        {
            get => Read(c => c.Value is DateTime d ? d.ToOADate() : c.Value);
            set => Write((object)value, WriteValue);
        }

        /// <summary>
        /// RangeValueDataType is ignored in this stub, as it is in set_Value, so every type gives
        /// the plain values, unlike Excel, where xlRangeValueXMLSpreadsheet gives the range as XML
        /// text.
        /// </summary>
        public dynamic get_Value(object RangeValueDataType = null) => Value;

        public void set_Value(object RangeValueDataType, object value) => Value = value;

        static string ConstantText(object value) => value == null ? string.Empty : value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : value is bool b ? (b ? "TRUE" : "FALSE") : Convert.ToString(value, CultureInfo.InvariantCulture);

        public dynamic Formula
        {
            get => Read(c => c.Formula ?? ConstantText(c.Value));
            set => Write((object)value, WriteValue);
        }

        /// <summary>The formula in the user's language; the stand-in's Excel speaks en-US, so it is Formula.</summary>
        public dynamic FormulaLocal
        {
            get => Formula;
            set => Formula = value;
        }

        public dynamic Formula2
        {
            get => Formula;
            set => Formula = value;
        }

        public dynamic FormulaR1C1
        {
            get
            {
                var cell = Sheet.GetCell(Row, Column, false) ?? new Cell();
                // Only the first cell is read in this stub, so a range of several cells gives one
                // text, unlike Excel, which gives an array holding each cell's formula.
                return cell.Formula == null ? ConstantText(cell.Value) : A1.ConvertFormula(cell.Formula, XlReferenceStyle.xlA1, XlReferenceStyle.xlR1C1, null, Row, Column);
            }
            set => Write((object)value, (cell, v, dr, dc) => WriteValue(cell, v is string s && s.StartsWith("=") ? A1.ConvertFormula(s, XlReferenceStyle.xlR1C1, XlReferenceStyle.xlA1, null, First.R1 + dr, First.C1 + dc) : v, 0, 0));
        }

        public dynamic FormulaArray
        {
            get => Sheet.GetCell(First.R1, First.C1, false)?.Formula;
            set => SetAll(c => { c.Formula = (string)value; c.IsArrayFormula = true; c.Value = null; });
        }

        public dynamic HasFormula => Uniform(c => c.Formula != null);
        public dynamic HasArray => Uniform(c => c.IsArrayFormula);

        /// <summary>The displayed text: the value shown through its number format.</summary>
        public dynamic Text => Uniform(c => NumberFormats.Display(c.Value, c.NumberFormat)) ?? string.Empty;

        public dynamic NumberFormat
        {
            get => Uniform(c => c.NumberFormat);
            set => SetAll(c => c.NumberFormat = (string)value);
        }

        public dynamic NumberFormatLocal
        {
            get => NumberFormat;
            set => NumberFormat = value;
        }

        public dynamic WrapText
        {
            get => Uniform(c => c.WrapText);
            set => SetAll(c => c.WrapText = (bool)value);
        }

        public dynamic HorizontalAlignment
        {
            get => Uniform(c => c.HorizontalAlignment);
            set => SetAll(c => c.HorizontalAlignment = Convert.ToInt32(value));
        }

        public dynamic VerticalAlignment
        {
            get => Uniform(c => c.VerticalAlignment);
            set => SetAll(c => c.VerticalAlignment = Convert.ToInt32(value));
        }

        public Interior Interior => new Interior(this);
        public Font Font => new Font(this);
        public Borders Borders => new Borders(this);
        public Validation Validation => new Validation(this);

        public dynamic MergeCells
        {
            get
            {
                var merged = Positions().Select(p => Sheet.MergeAreas.Any(m => m.Contains(p.Row, p.Column))).Distinct().ToList();
                return merged.Count == 1 ? (object)merged[0] : null;
            }
            set { if ((bool)value) Merge(); else UnMerge(); }
        }

        public Range MergeArea
        {
            get
            {
                foreach (var m in Sheet.MergeAreas)
                {
                    if (m.Contains(First.R1, First.C1)) return new Range(Sheet, m);
                }
                return CellAt(First.R1, First.C1);
            }
        }

        /// <summary>Merges each area (each row of it when Across); the top-left value is kept and the others cleared, as Excel does.</summary>
        public void Merge(object Across = null)
        {
            bool across = !A1.IsMissing(Across) && Convert.ToBoolean(Across);
            foreach (var area in Boxes)
            {
                var parts = across ? Enumerable.Range(area.R1, area.Rows).Select(r => new Area(r, area.C1, r, area.C2)).ToList() : new List<Area> { area };
                foreach (var part in parts.Where(p => p.Count > 1))
                {
                    Sheet.MergeAreas.RemoveAll(m => m.Intersects(part));
                    for (int r = part.R1; r <= part.R2; r++)
                        for (int c = part.C1; c <= part.C2; c++)
                            if ((r, c) != (part.R1, part.C1) && Sheet.GetCell(r, c, false) is Cell cell) { cell.Value = null; cell.Formula = null; }
                    Sheet.MergeAreas.Add(part);
                }
            }
        }

        public void UnMerge()
        {
            Sheet.MergeAreas.RemoveAll(m => Boxes.Any(a => a.Intersects(m)));
        }

        public dynamic Hidden
        {
            get
            {
                if (First.WholeRows && Mode != RangeMode.Columns) return Enumerable.Range(First.R1, First.Rows).All(Sheet.HiddenRows.Contains);
                if (First.WholeColumns) return Enumerable.Range(First.C1, First.Columns).All(Sheet.HiddenColumns.Contains);
                throw new COMException("Unable to get the Hidden property of the Range class");
            }
            set
            {
                foreach (var a in Boxes)
                {
                    // The whole sheet is all rows and all columns: EntireColumn (or Columns) means its columns.
                    bool rows = a.WholeRows && Mode != RangeMode.Columns;
                    HashSet<int> set = rows ? Sheet.HiddenRows : a.WholeColumns ? Sheet.HiddenColumns : throw new COMException("Unable to set the Hidden property of the Range class");
                    int from = rows ? a.R1 : a.C1, to = rows ? a.R2 : a.C2;
                    for (int i = from; i <= to; i++) { if ((bool)value) set.Add(i); else set.Remove(i); }
                }
            }
        }

        public double Left => Sheet.LeftOf(First.C1);
        public double Top => Sheet.TopOf(First.R1);
        public double Width => Enumerable.Range(First.C1, First.Columns).Sum(c => Sheet.ColumnWidthPoints(c));
        public double Height => Enumerable.Range(First.R1, First.Rows).Sum(r => Sheet.RowHeight(r));

        public dynamic RowHeight
        {
            get => Enumerable.Range(First.R1, First.Rows).Select(Sheet.RowHeight).Distinct().Count() == 1 ? Sheet.RowHeight(First.R1) : (object)null;
            set { for (int r = First.R1; r <= First.R2; r++) Sheet.RowHeights[r] = Convert.ToDouble(value); }
        }

        public dynamic ColumnWidth
        {
            get => Enumerable.Range(First.C1, First.Columns).Select(Sheet.ColumnWidthChars).Distinct().Count() == 1 ? Sheet.ColumnWidthChars(First.C1) : (object)null;
            set { for (int c = First.C1; c <= First.C2; c++) Sheet.ColumnWidths[c] = Convert.ToDouble(value); }
        }

        /// <summary>Fits columns to their longest displayed text (one character per standard-font character) and rows to the standard height.</summary>
        public object AutoFit()
        {
            if (Mode == RangeMode.Rows || First.WholeRows)
            {
                for (int r = First.R1; r <= Math.Min(First.R2, Sheet.UsedRange.First.R2); r++) Sheet.RowHeights.Remove(r);
                return true;
            }
            var used = Sheet.UsedRange.First;
            for (int c = First.C1; c <= Math.Min(First.C2, used.C2); c++)
            {
                int longest = Sheet.CellStore.Where(p => p.Key.Item2 == c && p.Key.Item1 >= First.R1 && p.Key.Item1 <= First.R2)
                    .Select(p => NumberFormats.Display(p.Value.Value, p.Value.NumberFormat).Length).DefaultIfEmpty(0).Max();
                Sheet.ColumnWidths[c] = longest == 0 ? _Worksheet.DefaultColumnWidth : longest + 1;
            }
            return true;
        }

        /// <summary>Range.Name: the defined name that refers to exactly this range; assigning a text defines one.</summary>
        public dynamic Name
        {
            get
            {
                string address = "=" + A1.QuoteSheet(Sheet.Name) + "!" + get_Address();
                return Sheet.Workbook.Names.Cast<Name>().FirstOrDefault(n => n.RefersTo == address) ?? throw new COMException("Exception from HRESULT: 0x800A03EC");
            }
            set => Sheet.Workbook.Names.Add((string)value, this);
        }

        /// <summary>The stand-in evaluates no formulas, so there is nothing to recalculate.</summary>
        public object Calculate() => true;

        public object Select()
        {
            Sheet.Activate();
            Application.SetSelection(this);
            return true;
        }

        public object Activate()
        {
            Sheet.Activate();
            var window = Application.ActiveWindowFor(Sheet);
            if (!(window.SelectionOf(Sheet) is Range selection) || !selection.Boxes.Any(a => a.Contains(Row, Column)))
            {
                Application.SetSelection(this);
            }
            window.ActiveCells[Sheet] = CellAt(Row, Column);
            return true;
        }

        /// <summary>Scrolls the active window so that the range's first cell is at its top-left.</summary>
        public object Show()
        {
            var window = Application.ActiveWindowFor(Sheet);
            window.ScrollRow = Row;
            window.ScrollColumn = Column;
            return true;
        }

        public object Clear()
        {
            foreach (var p in Positions().ToList()) Sheet.CellStore.Remove(p);
            UnMerge();
            return true;
        }

        public object ClearContents()
        {
            foreach (var cell in HeldCells(false)) { cell.Value = null; cell.Formula = null; cell.IsArrayFormula = false; }
            return true;
        }

        public object ClearFormats()
        {
            foreach (var p in Positions().ToList())
            {
                var cell = Sheet.GetCell(p.Row, p.Column, false);
                if (cell != null) Sheet.CellStore[(p.Row, p.Column)] = new Cell { Value = cell.Value, Formula = cell.Formula, IsArrayFormula = cell.IsArrayFormula, Validation = cell.Validation };
            }
            return true;
        }

        /// <summary>Removes the cells and moves the ones below up (or those to the right left); whole rows or columns always close up.</summary>
        public object Delete(object Shift = null)
        {
            // Only the stored cells move in this stub: formulas that refer to moved cells, merged
            // areas, hidden rows and columns, row heights and column widths stay as they were,
            // whereas Excel shifts or adjusts them along with the cells.
            foreach (var area in Boxes.OrderByDescending(a => a.R1).ThenByDescending(a => a.C1))
            {
                bool up = area.WholeRows || (!area.WholeColumns && (A1.IsMissing(Shift) ? area.Rows <= area.Columns : (XlDeleteShiftDirection)Convert.ToInt32(Shift) == XlDeleteShiftDirection.xlShiftUp));
                var moved = new Dictionary<(int, int), Cell>();
                foreach (var pair in Sheet.CellStore.ToList())
                {
                    int r = pair.Key.Item1, c = pair.Key.Item2;
                    if (area.Contains(r, c)) { continue; }
                    if (up && c >= area.C1 && c <= area.C2 && r > area.R2) { moved[(r - area.Rows, c)] = pair.Value; continue; }
                    if (!up && r >= area.R1 && r <= area.R2 && c > area.C2) { moved[(r, c - area.Columns)] = pair.Value; continue; }
                    moved[pair.Key] = pair.Value;
                }
                Sheet.CellStore.Clear();
                foreach (var pair in moved) Sheet.CellStore[pair.Key] = pair.Value;
            }
            return true;
        }

        /// <summary>Inserts blank cells here, moving the ones below down (or those to the right right).</summary>
        public object Insert(object Shift = null, object CopyOrigin = null)
        {
            // CopyOrigin is ignored and only the stored cells move in this stub, unlike Excel,
            // which by default formats the inserted cells from those above or to the left and
            // updates formulas that refer to the moved cells.
            Area area = First;
            bool down = area.WholeRows || (!area.WholeColumns && (A1.IsMissing(Shift) ? area.Rows <= area.Columns : (XlInsertShiftDirection)Convert.ToInt32(Shift) == XlInsertShiftDirection.xlShiftDown));
            var moved = new Dictionary<(int, int), Cell>();
            foreach (var pair in Sheet.CellStore)
            {
                int r = pair.Key.Item1, c = pair.Key.Item2;
                if (down && c >= area.C1 && c <= area.C2 && r >= area.R1) { moved[(r + area.Rows, c)] = pair.Value; continue; }
                if (!down && r >= area.R1 && r <= area.R2 && c >= area.C1) { moved[(r, c + area.Columns)] = pair.Value; continue; }
                moved[pair.Key] = pair.Value;
            }
            Sheet.CellStore.Clear();
            foreach (var pair in moved) Sheet.CellStore[pair.Key] = pair.Value;
            return true;
        }

        /// <summary>Copies to Destination, or to the application's clipboard for a later Paste or PasteSpecial.</summary>
        public object Copy(object Destination = null)
        {
            if (A1.IsMissing(Destination))
            {
                Application.Clipboard = new Range(Sheet, Boxes);
                Application.CutCopyMode = XlCutCopyMode.xlCopy;
                return true;
            }
            ((Range)Destination).PasteFrom(this, XlPasteType.xlPasteAll, false, false);
            return true;
        }

        public object Cut(object Destination = null)
        {
            var copy = new Range(Sheet, Boxes).Snapshot();
            // The cells are cleared at once here, even when nothing is pasted, whereas Excel,
            // cutting to the clipboard, leaves them in place until a paste moves them.
            Clear();
            if (A1.IsMissing(Destination)) { Application.Clipboard = copy; Application.CutCopyMode = XlCutCopyMode.xlCut; return true; }
            ((Range)Destination).PasteFrom(copy, XlPasteType.xlPasteAll, false, false);
            return true;
        }

        /// <summary>Copies the range as a picture of its size onto the application's clipboard.</summary>
        public object CopyPicture(XlPictureAppearance Appearance = XlPictureAppearance.xlScreen, XlCopyPictureFormat Format = XlCopyPictureFormat.xlPicture)
        {
            // Appearance and Format are ignored in this stub; the clipboard holds only the size
            // and the source range, not an image of the cells as Excel makes.
            Application.Clipboard = new ClipboardPicture { Width = (float)Width, Height = (float)Height, Source = this };
            return true;
        }

        public object PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll, XlPasteSpecialOperation Operation = XlPasteSpecialOperation.xlPasteSpecialOperationNone, object SkipBlanks = null, object Transpose = null)
        {
            if (!(Application.Clipboard is Range copied))
            {
                throw new COMException("PasteSpecial method of Range class failed");
            }
            // Operation is not passed on, so adding, subtracting, multiplying or dividing into the
            // destination never happens in this stub, unlike Excel, which combines the pasted
            // values with the ones already there.
            PasteFrom(copied, Paste, !A1.IsMissing(SkipBlanks) && Convert.ToBoolean(SkipBlanks), !A1.IsMissing(Transpose) && Convert.ToBoolean(Transpose));
            return true;
        }

        /// <summary>Takes a copy of the cells so that a cut or an overlapping paste reads what was there before.</summary>
        internal Range Snapshot()
        {
            var sheet = new Worksheet(Sheet.Workbook, Sheet.Name);
            foreach (var p in Positions())
            {
                var cell = Sheet.GetCell(p.Row, p.Column, false);
                if (cell != null) sheet.CellStore[(p.Row, p.Column)] = cell.Clone();
            }
            return new Range(sheet, Boxes);
        }

        internal void PasteFrom(Range source, XlPasteType paste, bool skipBlanks, bool transpose)
        {
            source = source.Snapshot();
            Area from = source.First;
            int r0 = First.R1, c0 = First.C1;
            bool values = paste != XlPasteType.xlPasteFormats;
            bool formats = paste == XlPasteType.xlPasteAll || paste == XlPasteType.xlPasteFormats || paste == XlPasteType.xlPasteAllExceptBorders;
            bool numberFormats = formats || paste == XlPasteType.xlPasteValuesAndNumberFormats || paste == XlPasteType.xlPasteFormulasAndNumberFormats;
            bool formulas = paste == XlPasteType.xlPasteAll || paste == XlPasteType.xlPasteFormulas || paste == XlPasteType.xlPasteFormulasAndNumberFormats || paste == XlPasteType.xlPasteAllExceptBorders;
            for (int r = from.R1; r <= from.R2; r++)
            {
                for (int c = from.C1; c <= from.C2; c++)
                {
                    var src = source.Sheet.GetCell(r, c, false) ?? new Cell();
                    if (skipBlanks && src.IsEmpty) continue;
                    int dr = transpose ? c - from.C1 : r - from.R1, dc = transpose ? r - from.R1 : c - from.C1;
                    var dst = Sheet.GetCell(r0 + dr, c0 + dc, true);
                    if (formats)
                    {
                        var copy = src.Clone();
                        copy.Value = dst.Value; copy.Formula = dst.Formula; copy.IsArrayFormula = dst.IsArrayFormula;
                        dst = copy;
                        Sheet.CellStore[(r0 + dr, c0 + dc)] = dst;
                    }
                    if (numberFormats) dst.NumberFormat = src.NumberFormat;
                    if (values)
                    {
                        dst.Value = src.Value;
                        dst.Formula = formulas && src.Formula != null ? A1.ShiftFormula(src.Formula, r0 + dr - r, c0 + dc - c) : null;
                    }
                }
            }
        }

        /// <summary>SpecialCells: the blank, constant, formula, visible or validated cells of the range (within the used range), or the last cell.</summary>
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            var used = Sheet.UsedRange.First;
            if (Type == XlCellType.xlCellTypeLastCell)
            {
                return CellAt(used.R2, used.C2);
            }
            var within = Boxes.Count == 1 && First.Count == 1 ? new List<Area> { used } : Boxes.Where(a => a.Intersects(used)).Select(a => a.Intersect(used)).ToList();
            var found = new List<Area>();
            if (Type == XlCellType.xlCellTypeVisible)
            {
                // One area per block of visible rows and columns, band of rows by band of rows, as Excel gives them.
                found = within.SelectMany(a => Runs(a.R1, a.R2, Sheet.HiddenRows).SelectMany(r => Runs(a.C1, a.C2, Sheet.HiddenColumns).Select(c => new Area(r.First, c.First, r.Last, c.Last)))).ToList();
                return found.Count > 0 ? new Range(Sheet, found) : throw new COMException("No cells were found.");
            }
            foreach (var p in new Range(Sheet, within.Count == 0 ? new List<Area> { used } : within).Positions())
            {
                if (within.Count == 0) break;
                var cell = Sheet.GetCell(p.Row, p.Column, false) ?? new Cell();
                bool take;
                switch (Type)
                {
                    case XlCellType.xlCellTypeBlanks: take = cell.IsEmpty; break;
                    case XlCellType.xlCellTypeConstants: take = cell.Formula == null && cell.Value != null && MatchesKind(cell.Value, Value); break;
                    case XlCellType.xlCellTypeFormulas: take = cell.Formula != null && MatchesKind(cell.Value, Value); break;
                    case XlCellType.xlCellTypeAllValidation: take = cell.Validation != null; break;
                    default: take = false; break;
                }
                if (take) found.Add(new Area(p.Row, p.Column, p.Row, p.Column));
            }
            if (found.Count == 0)
            {
                throw new COMException("No cells were found.");
            }
            return new Range(Sheet, found);
        }

        /// <summary>The runs of numbers from first to last that are not hidden.</summary>
        static IEnumerable<(int First, int Last)> Runs(int first, int last, HashSet<int> hidden)
        {
            for (int i = first; i <= last; i++)
            {
                if (hidden.Contains(i)) continue;
                int start = i;
                while (i < last && !hidden.Contains(i + 1)) i++;
                yield return (start, i);
            }
        }

        static bool MatchesKind(object value, object kind)
        {
            if (A1.IsMissing(kind)) return true;
            var k = (XlSpecialCellsValue)Convert.ToInt32(kind);
            return (k.HasFlag(XlSpecialCellsValue.xlNumbers) && (value is double || value is DateTime))
                || (k.HasFlag(XlSpecialCellsValue.xlTextValues) && value is string)
                || (k.HasFlag(XlSpecialCellsValue.xlLogical) && value is bool)
                || (k.HasFlag(XlSpecialCellsValue.xlErrors) && value is int);
        }

        /// <summary>Find: the next cell after After (wrapping round) whose formula or value text matches What; "*" and "?" are wildcards.</summary>
        public Range Find(object What, object After = null, object LookIn = null, object LookAt = null, object SearchOrder = null, XlSearchDirection SearchDirection = XlSearchDirection.xlNext, object MatchCase = null, object MatchByte = null, object SearchFormat = null)
        {
            string what = Convert.ToString(What, CultureInfo.InvariantCulture);
            // Omitted LookAt, LookIn, SearchOrder and MatchCase fall back to part, formulas, by
            // rows and case-insensitive on every call here, whereas Excel reuses the settings
            // saved from the previous search; MatchByte and SearchFormat are ignored.
            bool whole = !A1.IsMissing(LookAt) && (XlLookAt)Convert.ToInt32(LookAt) == XlLookAt.xlWhole;
            bool byColumns = !A1.IsMissing(SearchOrder) && (XlSearchOrder)Convert.ToInt32(SearchOrder) == XlSearchOrder.xlByColumns;
            bool values = !A1.IsMissing(LookIn) && (XlFindLookIn)Convert.ToInt32(LookIn) == XlFindLookIn.xlValues;
            bool matchCase = !A1.IsMissing(MatchCase) && Convert.ToBoolean(MatchCase);
            var pattern = new System.Text.RegularExpressions.Regex((whole ? "^" : string.Empty) + System.Text.RegularExpressions.Regex.Escape(what).Replace(@"\*", ".*").Replace(@"\?", ".").Replace("~.*", @"\*") + (whole ? "$" : string.Empty),
                matchCase ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var hits = Sheet.CellStore.Where(p => !p.Value.IsEmpty && Boxes.Any(a => a.Contains(p.Key.Item1, p.Key.Item2)))
                .Where(p => pattern.IsMatch(values || p.Value.Formula == null ? NumberFormats.Display(p.Value.Value, p.Value.NumberFormat) : p.Value.Formula))
                .Select(p => p.Key)
                .OrderBy(k => byColumns ? k.Item2 : k.Item1).ThenBy(k => byColumns ? k.Item1 : k.Item2).ToList();
            if (hits.Count == 0)
            {
                return null;
            }
            var start = A1.IsMissing(After) ? (First.R1, First.C1) : (((Range)After).Row, ((Range)After).Column);
            Func<(int, int), (long, long)> order = k => byColumns ? (k.Item2, k.Item1) : (k.Item1, k.Item2);
            var startKey = order(start);
            (int, int) hit = SearchDirection == XlSearchDirection.xlNext
                ? hits.FirstOrDefault(k => order(k).CompareTo(startKey) > 0) is var next && next != default ? next : hits.First()
                : hits.LastOrDefault(k => order(k).CompareTo(startKey) < 0) is var previous && previous != default ? previous : hits.Last();
            _lastFind = (what, LookIn, LookAt, SearchOrder, MatchCase);
            Application.LastFind = this;
            return CellAt(hit.Item1, hit.Item2);
        }

        (string, object, object, object, object) _lastFind;

        public Range FindNext(object After = null) => Find(_lastFind.Item1, After, _lastFind.Item2, _lastFind.Item3, _lastFind.Item4, XlSearchDirection.xlNext, _lastFind.Item5);

        public Range FindPrevious(object After = null) => Find(_lastFind.Item1, After, _lastFind.Item2, _lastFind.Item3, _lastFind.Item4, XlSearchDirection.xlPrevious, _lastFind.Item5);

        public override bool Equals(object obj) => obj is Range other && other.Sheet == Sheet && other.Mode == Mode && other.Boxes.SequenceEqual(Boxes);

        public override int GetHashCode() => First.R1 * 16384 + First.C1;
    }

    public partial class RangeAddress
    {
        readonly Range _range;
        internal RangeAddress(Range range) { _range = range; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public string this[object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null]
            => _range.get_Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo);
        public static implicit operator string(RangeAddress address) => address._range.get_Address();
        public override string ToString() => _range.get_Address();
        public override bool Equals(object obj) => obj is RangeAddress other ? other.ToString() == ToString() : obj is string s && s == ToString();
        public override int GetHashCode() => ToString().GetHashCode();
    }

    public partial class RangeOffset
    {
        readonly Range _range;
        internal RangeOffset(Range range) { _range = range; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Range this[object RowOffset = null, object ColumnOffset = null] => _range.get_Offset(RowOffset, ColumnOffset);
    }

    public partial class RangeResize
    {
        readonly Range _range;
        internal RangeResize(Range range) { _range = range; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Range this[object RowSize = null, object ColumnSize = null] => _range.get_Resize(RowSize, ColumnSize);
    }

    public partial class RangeEnd
    {
        readonly Range _range;
        internal RangeEnd(Range range) { _range = range; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Range this[XlDirection Direction] => _range.get_End(Direction);
    }

    public partial class Areas : IEnumerable
    {
        readonly Range _range;
        internal Areas(Range range) { _range = range; }
        public int Count => _range.Boxes.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Range this[int Index] => new Range(_range.Sheet, _range.Boxes[Index - 1]);
        public Range Item(int Index) => this[Index];
        public IEnumerator GetEnumerator() => _range.Boxes.Select(a => new Range(_range.Sheet, a)).GetEnumerator();
    }
}
