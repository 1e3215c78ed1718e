/*
 * Fills a ChartWorksheet with sample funnel data: a header row, then six stages whose values fall
 * from 5000 to 100.
 */
namespace ZalbeVik.Model.Library.Charts.Content
{
    internal class ConversionFunnel1
    {
        private const string ADDRESS = "A1:B7";
        
        /// <summary>
        /// Writes 14 cells, rows 1 to 7 across columns 1 to 2, which is exactly the A1:B7 block
        /// stored as the range address. The numbers are stored as text, and cell (1,1) is an empty
        /// string. If rows are added or removed, ADDRESS must be changed to match.
        /// </summary>
        internal static void Create(ChartWorksheet chartWorksheet)
        {
            chartWorksheet.NeoChartRangeAddress = ADDRESS;
            chartWorksheet.Cells.Add(new ChartCell(1, 1, ""));
            chartWorksheet.Cells.Add(new ChartCell(1, 2, "Series1"));
            chartWorksheet.Cells.Add(new ChartCell(2, 1, "Targets"));
            chartWorksheet.Cells.Add(new ChartCell(2, 2, "5000"));
            chartWorksheet.Cells.Add(new ChartCell(3, 1, "Qualified leads"));
            chartWorksheet.Cells.Add(new ChartCell(3, 2, "4000"));
            chartWorksheet.Cells.Add(new ChartCell(4, 1, "Leads reached"));
            chartWorksheet.Cells.Add(new ChartCell(4, 2, "3000"));
            chartWorksheet.Cells.Add(new ChartCell(5, 1, "Sales meeting"));
            chartWorksheet.Cells.Add(new ChartCell(5, 2, "1000"));
            chartWorksheet.Cells.Add(new ChartCell(6, 1, "Sales proposals"));
            chartWorksheet.Cells.Add(new ChartCell(6, 2, "250"));
            chartWorksheet.Cells.Add(new ChartCell(7, 1, "Deals closed"));
            chartWorksheet.Cells.Add(new ChartCell(7, 2, "100"));
        }
    }
}
