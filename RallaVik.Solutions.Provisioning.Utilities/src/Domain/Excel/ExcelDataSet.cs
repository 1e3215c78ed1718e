/*
 * One worksheet's header row and the data rows below it; the row list starts empty.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Excel
{
    public class ExcelDataSet
    {
        public ExcelRow HeaderRow { get; set; }

        public List<ExcelRow> ExcelDataRows { get; set; } = new List<ExcelRow>();
    }
}
