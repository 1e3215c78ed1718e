/*
 * A worksheet row: its number and its cell texts, set once by the constructor. The cell list is
 * the one the caller passed in, and GetCellValuesArray returns its current values as a new array.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Excel
{
    public class ExcelRow
    {
        public ExcelRow( int index, List<string> cells )
        {
            Index = index;
            Cells = cells;
        }

        /// <summary>
        /// The row number in the worksheet, starting at 1.
        /// </summary>
        public int Index { get; private set; }

        public List<string> Cells { get; private set; }

        public string[] GetCellValuesArray()
        {
            return Cells.ToArray();
        }
    }
}
