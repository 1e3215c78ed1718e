// Stand-in for Microsoft.Office.Interop.Excel: reading and writing A1 and R1C1 references, and ConvertFormula's
// rewriting of the references inside a formula's text (quoted text and function names are left alone).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>One rectangle of cells, 1-based and inclusive.</summary>
    internal struct Area
    {
        public int R1, C1, R2, C2;
        public Area(int r1, int c1, int r2, int c2) { R1 = Math.Min(r1, r2); C1 = Math.Min(c1, c2); R2 = Math.Max(r1, r2); C2 = Math.Max(c1, c2); }
        public int Rows => R2 - R1 + 1;
        public int Columns => C2 - C1 + 1;
        public long Count => (long)Rows * Columns;
        public bool Contains(int r, int c) => r >= R1 && r <= R2 && c >= C1 && c <= C2;
        public bool Intersects(Area o) => R1 <= o.R2 && o.R1 <= R2 && C1 <= o.C2 && o.C1 <= C2;
        public Area Intersect(Area o) => new Area(Math.Max(R1, o.R1), Math.Max(C1, o.C1), Math.Min(R2, o.R2), Math.Min(C2, o.C2));
        public bool WholeColumns => R1 == 1 && R2 == A1.MaxRows;
        public bool WholeRows => C1 == 1 && C2 == A1.MaxColumns;
    }

    internal static class A1
    {
        public const int MaxRows = 1048576;
        public const int MaxColumns = 16384;

        public static bool IsMissing(object o) => o == null || o is System.Reflection.Missing;

        public static string ColumnName(int column)
        {
            var name = string.Empty;
            while (column > 0)
            {
                int m = (column - 1) % 26;
                name = (char)('A' + m) + name;
                column = (column - m) / 26;
            }
            return name;
        }

        public static int ColumnNumber(string letters)
        {
            int n = 0;
            foreach (char ch in letters.ToUpperInvariant())
            {
                n = n * 26 + (ch - 'A' + 1);
            }
            return n;
        }

        public static string Address(Area a, bool rowAbsolute, bool columnAbsolute)
        {
            string rowMark = rowAbsolute ? "$" : string.Empty, columnMark = columnAbsolute ? "$" : string.Empty;
            // An area that spans every row and every column takes this branch and gives column
            // form, such as $A:$XFD. Excel's Address for the whole sheet gives $1:$1048576.
            // AddressR1C1 likewise gives C1:C16384 where Excel gives R1:R1048576.
            if (a.WholeColumns)
            {
                return columnMark + ColumnName(a.C1) + ":" + columnMark + ColumnName(a.C2);
            }
            if (a.WholeRows)
            {
                return rowMark + a.R1 + ":" + rowMark + a.R2;
            }
            string first = columnMark + ColumnName(a.C1) + rowMark + a.R1;
            return a.Count == 1 ? first : first + ":" + columnMark + ColumnName(a.C2) + rowMark + a.R2;
        }

        public static string AddressR1C1(Area a, bool rowAbsolute, bool columnAbsolute, int baseRow, int baseColumn)
        {
            Func<int, int, bool, string, string> part = (v, b, abs, letter) => abs ? letter + v : (v == b ? letter : letter + "[" + (v - b) + "]");
            if (a.WholeColumns)
            {
                return part(a.C1, baseColumn, columnAbsolute, "C") + (a.C1 == a.C2 ? string.Empty : ":" + part(a.C2, baseColumn, columnAbsolute, "C"));
            }
            if (a.WholeRows)
            {
                return part(a.R1, baseRow, rowAbsolute, "R") + (a.R1 == a.R2 ? string.Empty : ":" + part(a.R2, baseRow, rowAbsolute, "R"));
            }
            string first = part(a.R1, baseRow, rowAbsolute, "R") + part(a.C1, baseColumn, columnAbsolute, "C");
            return a.Count == 1 ? first : first + ":" + part(a.R2, baseRow, rowAbsolute, "R") + part(a.C2, baseColumn, columnAbsolute, "C");
        }

        static readonly Regex CellRef = new Regex(@"^\$?([A-Za-z]{1,3})\$?(\d+)$");
        static readonly Regex ColRef = new Regex(@"^\$?([A-Za-z]{1,3})$");
        static readonly Regex RowRef = new Regex(@"^\$?(\d+)$");

        /// <summary>Reads one area like A1, $A$1:B2, A:C or 3:5 (no sheet part); false when the text is no reference.</summary>
        public static bool TryParseArea(string text, out Area area)
        {
            area = default(Area);
            var parts = text.Trim().Split(':');
            if (parts.Length == 1)
            {
                var m = CellRef.Match(parts[0]);
                if (!m.Success)
                {
                    return false;
                }
                int c = ColumnNumber(m.Groups[1].Value), r = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
                if (c > MaxColumns || r < 1 || r > MaxRows)
                {
                    return false;
                }
                area = new Area(r, c, r, c);
                return true;
            }
            if (parts.Length != 2)
            {
                return false;
            }
            Match m1 = CellRef.Match(parts[0]), m2 = CellRef.Match(parts[1]);
            if (m1.Success && m2.Success)
            {
                area = new Area(int.Parse(m1.Groups[2].Value), ColumnNumber(m1.Groups[1].Value), int.Parse(m2.Groups[2].Value), ColumnNumber(m2.Groups[1].Value));
                return area.C2 <= MaxColumns && area.R2 <= MaxRows && area.R1 >= 1;
            }
            m1 = ColRef.Match(parts[0]); m2 = ColRef.Match(parts[1]);
            if (m1.Success && m2.Success)
            {
                area = new Area(1, ColumnNumber(m1.Groups[1].Value), MaxRows, ColumnNumber(m2.Groups[1].Value));
                return area.C2 <= MaxColumns;
            }
            m1 = RowRef.Match(parts[0]); m2 = RowRef.Match(parts[1]);
            if (m1.Success && m2.Success)
            {
                area = new Area(int.Parse(m1.Groups[1].Value), 1, int.Parse(m2.Groups[1].Value), MaxColumns);
                return area.R1 >= 1 && area.R2 <= MaxRows;
            }
            return false;
        }

        /// <summary>Splits "'My sheet'!A1:B2" into sheet name (null when absent) and the rest.</summary>
        public static string SplitSheet(string text, out string sheet)
        {
            sheet = null;
            int bang = text.LastIndexOf('!');
            if (bang < 0)
            {
                return text;
            }
            sheet = text.Substring(0, bang).Trim();
            if (sheet.StartsWith("'") && sheet.EndsWith("'") && sheet.Length >= 2)
            {
                sheet = sheet.Substring(1, sheet.Length - 2).Replace("''", "'");
            }
            int bracket = sheet.IndexOf(']');
            if (sheet.StartsWith("[") && bracket > 0)
            {
                sheet = sheet.Substring(bracket + 1);
            }
            return text.Substring(bang + 1);
        }

        public static string QuoteSheet(string name)
        {
            return Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_.]*$") && !CellRef.IsMatch(name) ? name : "'" + name.Replace("'", "''") + "'";
        }

        // An A1 reference in a formula: optional sheet, a cell, column or row reference, optional second part.
        static readonly Regex FormulaA1 = new Regex(@"(?<![A-Za-z0-9_.$!\]])((?:'(?:[^']|'')+'|[A-Za-z_][A-Za-z0-9_.]*)!)?(\$?[A-Za-z]{1,3}\$?\d+(?::\$?[A-Za-z]{1,3}\$?\d+)?|\$?[A-Za-z]{1,3}:\$?[A-Za-z]{1,3}|\$?\d+:\$?\d+)(?![A-Za-z0-9_(!])");
        /// <summary>
        /// Only references with both an R and a C part are matched. Whole-row or whole-column R1C1
        /// references such as R2:R4 or C[1] are left as they are, whereas Excel's ConvertFormula
        /// converts them too.
        /// </summary>
        static readonly Regex FormulaR1C1 = new Regex(@"(?<![A-Za-z0-9_.$!\]])((?:'(?:[^']|'')+'|[A-Za-z_][A-Za-z0-9_.]*)!)?((?:R(?:\[-?\d+\]|\d+)?C(?:\[-?\d+\]|\d+)?)(?::R(?:\[-?\d+\]|\d+)?C(?:\[-?\d+\]|\d+)?)?)(?![A-Za-z0-9_(!])", RegexOptions.IgnoreCase);
        static readonly Regex R1C1Part = new Regex(@"^R(\[-?\d+\]|\d+)?C(\[-?\d+\]|\d+)?$", RegexOptions.IgnoreCase);

        /// <summary>Applies <paramref name="rewrite"/> to each reference outside quoted text.</summary>
        static string RewriteOutsideQuotes(string formula, Regex pattern, MatchEvaluator rewrite)
        {
            var result = new StringBuilder();
            var segments = formula.Split('"');
            for (int i = 0; i < segments.Length; i++)
            {
                if (i > 0)
                {
                    result.Append('"');
                }
                result.Append(i % 2 == 0 ? pattern.Replace(segments[i], rewrite) : segments[i]);
            }
            return result.ToString();
        }

        struct Ref { public int Row, Column; public bool RowAbs, ColumnAbs; public bool NoRow, NoColumn; }

        static Ref ReadA1Part(string text)
        {
            var r = new Ref();
            var m = Regex.Match(text, @"^(\$?)([A-Za-z]{1,3})?(\$?)(\d+)?$");
            if (m.Groups[2].Success) { r.ColumnAbs = m.Groups[1].Value == "$"; r.Column = ColumnNumber(m.Groups[2].Value); r.RowAbs = m.Groups[3].Value == "$"; }
            else { r.NoColumn = true; r.RowAbs = m.Groups[1].Value == "$" || m.Groups[3].Value == "$"; }
            if (m.Groups[4].Success) { r.Row = int.Parse(m.Groups[4].Value); } else { r.NoRow = true; }
            return r;
        }

        static string WriteA1Part(Ref r)
        {
            return (r.NoColumn ? string.Empty : (r.ColumnAbs ? "$" : string.Empty) + ColumnName(r.Column)) + (r.NoRow ? string.Empty : (r.RowAbs ? "$" : string.Empty) + r.Row);
        }

        static Ref ReadR1C1Part(string text, int baseRow, int baseColumn)
        {
            var r = new Ref();
            var m = R1C1Part.Match(text);
            Action<Group, int, Action<int, bool>> read = (g, b, set) =>
            {
                if (!g.Success) { set(b, false); }
                else if (g.Value.StartsWith("[")) { set(b + int.Parse(g.Value.Trim('[', ']')), false); }
                else { set(int.Parse(g.Value), true); }
            };
            read(m.Groups[1], baseRow, (v, abs) => { r.Row = v; r.RowAbs = abs; });
            read(m.Groups[2], baseColumn, (v, abs) => { r.Column = v; r.ColumnAbs = abs; });
            return r;
        }

        static string WriteR1C1Part(Ref r, int baseRow, int baseColumn)
        {
            Func<int, int, bool, string, string> part = (v, b, abs, letter) => abs ? letter + v : (v == b ? letter : letter + "[" + (v - b) + "]");
            return (r.NoRow ? string.Empty : part(r.Row, baseRow, r.RowAbs, "R")) + (r.NoColumn ? string.Empty : part(r.Column, baseColumn, r.ColumnAbs, "C"));
        }

        static void ApplyReferenceType(ref Ref r, object toAbsolute)
        {
            if (IsMissing(toAbsolute))
            {
                return;
            }
            var type = (XlReferenceType)Convert.ToInt32(toAbsolute);
            r.RowAbs = type == XlReferenceType.xlAbsolute || type == XlReferenceType.xlAbsRowRelColumn;
            r.ColumnAbs = type == XlReferenceType.xlAbsolute || type == XlReferenceType.xlRelRowAbsColumn;
        }

        /// <summary>Application.ConvertFormula: rewrites every reference between A1 and R1C1 styles and, when asked, to another reference type.</summary>
        public static string ConvertFormula(string formula, XlReferenceStyle from, XlReferenceStyle to, object toAbsolute, int baseRow, int baseColumn)
        {
            Regex pattern = from == XlReferenceStyle.xlA1 ? FormulaA1 : FormulaR1C1;
            return RewriteOutsideQuotes(formula, pattern, m =>
            {
                var parts = m.Groups[2].Value.Split(':');
                var written = new List<string>();
                foreach (var part in parts)
                {
                    Ref r = from == XlReferenceStyle.xlA1 ? ReadA1Part(part) : ReadR1C1Part(part, baseRow, baseColumn);
                    ApplyReferenceType(ref r, toAbsolute);
                    written.Add(to == XlReferenceStyle.xlA1 ? WriteA1Part(r) : WriteR1C1Part(r, baseRow, baseColumn));
                }
                return m.Groups[1].Value + string.Join(":", written);
            });
        }

        /// <summary>Moves the relative references of an A1 formula as Excel does when a formula is copied by the given offset.</summary>
        public static string ShiftFormula(string formula, int rowOffset, int columnOffset)
        {
            if (rowOffset == 0 && columnOffset == 0)
            {
                return formula;
            }
            // A relative reference moved past the sheet's first row or column comes out with row 0
            // or with no column letters, where Excel writes #REF!. For example, A1 moved up one
            // row becomes A0, and A1 moved left one column becomes 1.
            string r1c1 = ConvertFormula(formula, XlReferenceStyle.xlA1, XlReferenceStyle.xlR1C1, null, 1 + Math.Max(0, -rowOffset), 1 + Math.Max(0, -columnOffset));
            return ConvertFormula(r1c1, XlReferenceStyle.xlR1C1, XlReferenceStyle.xlA1, null, 1 + Math.Max(0, -rowOffset) + rowOffset, 1 + Math.Max(0, -columnOffset) + columnOffset);
        }
    }
}
