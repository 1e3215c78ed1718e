/*
 * Wraps an Excel Range and records its top-left column and row and its size, parsed from the
 * range's absolute address text. Instances come either from Create, which resolves an address on
 * the active sheet, or directly from a Range; both paths reach Initialize, which fills the
 * position fields. Static helpers convert between column letters and 1-based indexes and build
 * plain A1 addresses. Select and FullAddress decide whether the sheet matters by comparing the
 * range's worksheet with the active sheet by name.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model
{
    class PuRange
    {
        public int StartColumn { get; set; }
        public int StartRow { get; set; }
        public int Rows { get; set; }
        public int Columns { get; set; }
        public string AddressExcel { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Null when the range's Parent is not a Worksheet; FullAddress and Select then skip the
        /// sheet comparison.
        /// </summary>
        public Worksheet Worksheet => Range.Parent as Worksheet;
        public string FullAddress
        {
            get
            {
                // The sheet name is added only for a sheet other than the active one, so B3:D7 on
                // an inactive sheet named Data becomes Data!B3:D7. The name is not quoted.
                if (Worksheet != null && Worksheet.Name != ConstantsExcel.Instance.ActiveSheet.Name)
                    return Worksheet.Name + "!" + Address;
                else
                    return Address;
            }
        }
        public Range Range { get; set; }
        public float Left => (float)Range.Left;
        public float Top => (float)Range.Top;
        public float Width => (float)Range.Width;
        public string Name { get { return Range.Name; } set { Range.Name = value; } }

        public static PuRange Create(string rangeAddress)
        {
            // The address is resolved against whichever sheet is active at the time of the call.
            return new PuRange(ConstantsExcel.Instance.ActiveSheet.Range[rangeAddress]);
        }

        public PuRange(Range range)
            : this(range.get_Address(), range)
        {
            
        }

        public PuRange(string address, Range range)
        {
            AddressExcel = address;
            Range = range;

            Initialize(address);
        }

        /// <summary>
        /// Expects the absolute form from get_Address, such as $B$3:$D$7, which splits into B, 3:,
        /// D, 7. On a parse failure the error is logged and the fields are taken from the Range.
        /// </summary>
        private void Initialize(string address)
        {
            try
            {
                string[] itens = address.Split(new char[] { '$' }, System.StringSplitOptions.RemoveEmptyEntries);

                string startColumnLetter = itens[0];
                StartColumn = ColumnLetterToColumnIndex(startColumnLetter);

                StartRow = Convert.ToInt32(itens[1].Replace(":", string.Empty));
                // A single-cell address such as $B$3 splits into only B and 3, so it is treated as
                // 1 row by 1 column.
                if (itens.Length > 2)
                {
                    string lastColumnLetter = itens[2];
                    int lastColumnIndex = ColumnLetterToColumnIndex(lastColumnLetter);
                    Columns = lastColumnIndex - StartColumn + 1;

                    int lastRowIndex = Convert.ToInt32(itens[3]);
                    Rows = lastRowIndex - StartRow + 1;
                }
                else
                {
                    Columns = 1;
                    Rows = 1;
                }

                // Every $ is dropped but the colon is kept, so $B$3:$D$7 becomes B3:D7.
                Address = address.Replace("$", string.Empty);
            }
            catch (Exception ex)
            {
                // A whole-column address such as $B:$D leaves no row number where one is expected,
                // so Convert.ToInt32 throws and this fallback runs. If Range is null, the position
                // fields keep their earlier values, which are 0 on a new instance.
                LogHelper.Error(ex);
                Address = address.Replace("$", string.Empty);
                if (Range != null)
                {
                    StartColumn = Range.Column;
                    StartRow = Range.Row;
                    Rows = Range.Rows.Count;
                    Columns = Range.Columns.Count;
                }
            }
        }

        internal static string ColumnIndexToColumnLetter(int colIndex)
        {
            return Helper.IndexToLetter(colIndex);
        }

        internal static int ColumnLetterToColumnIndex(string columnLetter)
        {
            // Reads the letters as a base-26 number with A=1 through Z=26, so AB gives 1×26+2 =
            // 28. Lowercase letters are accepted, and an empty string gives 0.
            columnLetter = columnLetter.ToUpper();
            var sum = 0;
            foreach (char letter in columnLetter)
            {
                sum *= 26;
                sum += (letter - ('A' - 1));
            }
            return sum;
        }

        public static string GetRangeAddress(int colIndexStart, int rowIndexStart, int colIndexEnd, int rowIndexEnd)
        {
            // Builds a relative A1 address with no sheet name and no $ signs, for example B3:D7.
            string rangeAddress = $"{ColumnIndexToColumnLetter(colIndexStart)}{rowIndexStart}:{ColumnIndexToColumnLetter(colIndexEnd)}{rowIndexEnd}";

            return rangeAddress;
        }

        public static string GetRangeAddress(int colIndexStart, int rowIndexStart)
        {
            string rangeAddress = $"{ColumnIndexToColumnLetter(colIndexStart)}{rowIndexStart}";

            return rangeAddress;
        }

        public void Select()
        {
            if (Worksheet != null)
            {
                // Activate the correct worksheet, or the data will be added in the wrong wksht
                if (Worksheet.Name != ConstantsExcel.Instance.ActiveSheet.Name)
                    Worksheet.Activate();
            }

            // Select the Range in the wksht
            Range.Select();
        }

        public bool HasMergedCells()
        {
            // The offsets are 1-based and relative to the range's top-left cell. The scan runs
            // from bottom-right to top-left and returns at the first merged cell found.
            for (var rowOffset = Rows; rowOffset >= 1; rowOffset--)
            {
                for (var colOffset = Columns; colOffset >= 1; colOffset--)
                {
                    Range cellInGrid = Range[rowOffset, colOffset];
                    bool cellHasMerge = (bool)cellInGrid.MergeCells;
                    if (cellHasMerge)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
