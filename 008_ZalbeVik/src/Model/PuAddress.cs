/*
 * Models a rectangular block of worksheet cells given by 1-based, inclusive row and column bounds,
 * and answers numeric questions about it. The constructor builds a sheet-qualified address and one
 * PuCell per position. Every query then filters Cells by row or column and fetches each value
 * through PuCell.GetValue, passing the shared Excel application and SheetName. Values are read at
 * call time and are not stored by this class.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Excel;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model
{
    partial class PuAddress
    {
        /// <summary>
        /// Left and Top are the only settable members; the bounds and the address are fixed once
        /// construction ends.
        /// </summary>
        public float Left { get; set; }
        public float Top { get; set; }
        public string RangeName { get; }
        public int StartRow { get; }
        public int StartColumn { get; }
        public int LastRow { get; }
        public int LastColumn { get; }
        public string SheetName { get; }
        public string AddressExcel { get; }

        /// <summary>
        /// Each access resolves AddressExcel through the application again, so the returned Range
        /// is not cached.
        /// </summary>
        public Range Range => ConstantsExcel.Instance.Application.Range[AddressExcel];

        /// <summary>
        /// The bounds are inclusive, so rows 3 to 7 give 5 rows, and equal bounds give 1.
        /// </summary>
        public int Rows => LastRow - StartRow + 1;
        public int Columns => LastColumn - StartColumn  + 1;
        
        public PuAddress(float left, float top, string sheetName, string rangeName, int rowIndexMin, int rowIndexMax, int colIndexMin, int colIndexMax)
        {
            Left = left;
            Top = top;
            RangeName = rangeName;
            StartRow = rowIndexMin;
            StartColumn = colIndexMin;
            LastRow = rowIndexMax;
            LastColumn = colIndexMax;
            SheetName = sheetName;
            // Single quotes in the sheet name are doubled and the whole name is wrapped in quotes,
            // so a sheet named Q1's yields 'Q1''s'! followed by the start and end cells.
            AddressExcel =
                $"'{sheetName.Replace("'", "''")}'!{PuRange.ColumnIndexToColumnLetter(colIndexMin)}{rowIndexMin}:{PuRange.ColumnIndexToColumnLetter(colIndexMax)}{rowIndexMax}";
            List<PuCell> tempPuCells = new List<PuCell>();
            
            // Cells are added row by row, and left to right within each row, giving Rows × Columns
            // entries. If a max bound is below its min, no cells are added.
            for (var rowIndex = rowIndexMin; rowIndex <= rowIndexMax; rowIndex++)
                for (var colIndex = colIndexMin; colIndex <= colIndexMax; colIndex++)
                    tempPuCells.Add(new PuCell(ConstantsExcel.Instance.Application, sheetName, rowIndex, colIndex));

            Cells = tempPuCells;
        }

        /// <summary>
        /// Takes the column before the row. First throws when the position lies outside the block.
        /// </summary>
        public PuCell GetCell(int colIndex, int rowIndex)
        {
            return Cells.Where(c => c.ColumnIndex == colIndex && c.RowIndex == rowIndex).First();
        }

        internal double GetTotalWeight()
        {
            double totalWeight = GetWeight(Cells);

            return totalWeight;
        }

        internal double GetRowWeight(int rowIndex)
        {
            var rowCells = Cells.Where(c => c.RowIndex == rowIndex);

            double rowWeight = GetWeight(rowCells);
            return rowWeight;
        }

        internal double GetColumnWeight(int columnIndex)
        {
            var columnCells = Cells.Where(c => c.ColumnIndex == columnIndex);

            double columnWeight = GetWeight(columnCells);
            return columnWeight;
        }

        /// <summary>
        /// Cells for which GetValue returns false add nothing, and an empty sequence gives 0.
        /// </summary>
        private double GetWeight(IEnumerable<PuCell> columnCells)
        {
            try
            {
                double weight = 0;

                foreach (PuCell cell in columnCells)
                {
                    double cellValue;
                    if (PuCell.GetValue(ConstantsExcel.Instance.Application, SheetName, cell.ColumnIndex, cell.RowIndex, out cellValue))
                        weight += cellValue;
                }

                return weight;
            }
            catch (System.Exception ex)
            {
                // Any exception discards the partial sum and yields 0, so a 0 result cannot tell
                // an empty block from a failed read.
                LogHelper.Error(ex);
                return 0;
            }
        }

        public int GetSeriesWithValues(int colIndex)
        {
            int count = 0;
            double value;

            foreach (PuCell cell in Cells.Where(c => c.ColumnIndex == colIndex))
            {
                // GetValue's return value is ignored here; whether a cell counts depends only on
                // Helper.HasValue applied to the out value.
                PuCell.GetValue(ConstantsExcel.Instance.Application, SheetName, cell.ColumnIndex, cell.RowIndex, out value);
                if (Helper.HasValue(value))
                    count++;
            }

            return count;
        }

        internal bool HasAllMarketsTheSameNumberSign()
        {
            // Covers each column from StartColumn to LastColumn and stops at the first column
            // whose values have mixed signs.
            for (var colIndex = StartColumn; colIndex < StartColumn + Columns; colIndex++)
                if (!HasAllMarketsTheSameNumberSign(colIndex))
                    return false;

            return true;
        }

        internal bool HasAllMarketsTheSameNumberSign(int columnIndex)
        {
            // Zeros and cells without a value are ignored. A column fails only when it holds both
            // a positive and a negative value: 3, 0, -1 gives false, while 3, 0, 5 or an empty
            // column gives true.
            bool isNegativeValue = false;
            bool isPositiveValue = false;
            foreach (PuCell cell in Cells.Where(c => c.ColumnIndex == columnIndex))
            {
                double currentCellValue;
                bool cellWithValue = PuCell.GetValue(ConstantsExcel.Instance.Application, SheetName, cell.ColumnIndex, cell.RowIndex, out currentCellValue);
                if (cellWithValue)
                {
                    if (currentCellValue > 0)
                        isPositiveValue = true;
                    else if (currentCellValue < 0)
                        isNegativeValue = true;
                }
            }

            if (isNegativeValue && isPositiveValue)
                return false;
            else
                return true;
        }

        internal bool IsAllSeriesPositive(int columnIndex)
        {
            // The result is true once any valued cell in the column is above zero, and negatives
            // do not change it. For example, -2 and 5 give true, while -2 and 0, or an empty
            // column, give false.
            bool isPositiveValue = false;
            foreach (PuCell cell in Cells.Where(c => c.ColumnIndex == columnIndex))
            {
                double currentCellValue;
                bool cellWithValue = PuCell.GetValue(ConstantsExcel.Instance.Application, SheetName, cell.ColumnIndex, cell.RowIndex, out currentCellValue);
                if (cellWithValue)
                    if (currentCellValue > 0)
                        isPositiveValue = true;
            }

            if (isPositiveValue)
                return true;
            else
                return false;
        }
    }
}
