using System.Collections.Generic;
using PowerUser.Model.Excel;

namespace ZalbeVik.Model
{
    partial class PuAddress
    {
        /// <summary>
        /// The cells of the address, row by row, left to right.
        /// </summary>
        public List<PuCell> Cells { get; set; }
    }
}
