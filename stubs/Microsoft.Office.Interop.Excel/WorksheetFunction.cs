// Stand-in for Microsoft.Office.Interop.Excel: WorksheetFunction, computing Excel's functions over the values that
// ranges hold (and over arrays and plain numbers), with Excel's rules for text, blanks and booleans.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public partial class WorksheetFunction
    {
        /// <summary>The numbers among the arguments: a range or array gives only its numeric cells; a direct argument is read as a number or throws.</summary>
        internal static IEnumerable<double> Numbers(object[] args)
        {
            foreach (var arg in args)
            {
                if (A1.IsMissing(arg)) continue;
                if (arg is Range range)
                {
                    foreach (Range cell in range)
                    {
                        object v = cell.Value;
                        if (v is double d) yield return d;
                        else if (v is DateTime t) yield return t.ToOADate();
                    }
                }
                else if (arg is Array array)
                {
                    foreach (var v in array)
                    {
                        if (v is double || v is int || v is long || v is float || v is decimal) yield return Convert.ToDouble(v);
                        else if (v is DateTime t) yield return t.ToOADate();
                    }
                }
                else if (arg is bool b) yield return b ? 1 : 0;
                else if (arg is DateTime t) yield return t.ToOADate();
                else if (arg is string s)
                {
                    double parsed;
                    if (!double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out parsed)) throw new COMException("Unable to get the Sum property of the WorksheetFunction class");
                    yield return parsed;
                }
                else yield return Convert.ToDouble(arg);
            }
        }

        /// <summary>The cells of a range or array argument as a flat list in order, for SUMPRODUCT.</summary>
        static List<object> Cells(object arg)
        {
            if (arg is Range range) return range.Cast<Range>().Select(c => (object)c.Value).ToList();
            if (arg is Array array) return array.Cast<object>().ToList();
            return new List<object> { arg };
        }

        public double Sum(object Arg1, params object[] Args) => Numbers(new[] { Arg1 }.Concat(Args).ToArray()).Sum();

        public double SumSq(object Arg1, params object[] Args) => Numbers(new[] { Arg1 }.Concat(Args).ToArray()).Sum(d => d * d);

        public double Count(object Arg1, params object[] Args) => Numbers(new[] { Arg1 }.Concat(Args).ToArray()).Count();

        public double CountA(object Arg1, params object[] Args) => new[] { Arg1 }.Concat(Args).Where(a => !A1.IsMissing(a)).Sum(a => Cells(a).Count(v => v != null));

        public double Average(object Arg1, params object[] Args)
        {
            var numbers = Numbers(new[] { Arg1 }.Concat(Args).ToArray()).ToList();
            if (numbers.Count == 0) throw new COMException("Unable to get the Average property of the WorksheetFunction class");
            return numbers.Average();
        }

        public double Max(object Arg1, params object[] Args) => Numbers(new[] { Arg1 }.Concat(Args).ToArray()).DefaultIfEmpty(0).Max();

        public double Min(object Arg1, params object[] Args) => Numbers(new[] { Arg1 }.Concat(Args).ToArray()).DefaultIfEmpty(0).Min();

        /// <summary>SUMPRODUCT: arrays of one size multiplied cell by cell and summed; a cell that is not a number counts as 0.</summary>
        public double SumProduct(object Arg1, params object[] Args)
        {
            var arrays = new[] { Arg1 }.Concat(Args).Where(a => !A1.IsMissing(a)).Select(Cells).ToList();
            if (arrays.Any(a => a.Count != arrays[0].Count)) throw new COMException("Unable to get the SumProduct property of the WorksheetFunction class");
            double total = 0;
            for (int i = 0; i < arrays[0].Count; i++)
            {
                double product = 1;
                foreach (var array in arrays) product *= array[i] is double d ? d : 0;
                total += product;
            }
            return total;
        }

        /// <summary>ROUND: half away from zero; negative digits round to tens, hundreds and so on. Excel has no infinite or NaN number and raises.</summary>
        public double Round(double Arg1, double Arg2)
        {
            if (double.IsNaN(Arg1) || double.IsInfinity(Arg1)) throw new COMException("Unable to get the Round property of the WorksheetFunction class");
            int digits = (int)Arg2;
            if (digits >= 0) return Math.Round(Arg1, Math.Min(digits, 15), MidpointRounding.AwayFromZero);
            double factor = Math.Pow(10, -digits);
            return Math.Round(Arg1 / factor, MidpointRounding.AwayFromZero) * factor;
        }
    }
}
