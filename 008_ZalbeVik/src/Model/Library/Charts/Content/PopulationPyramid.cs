/*
 * Fills a ChartWorksheet with sample age-band data in the same two-column layout as
 * ConversionFunnel1: a header row, then eleven bands from [0-9] to [100+], each with a percentage.
 */
namespace ZalbeVik.Model.Library.Charts.Content
{
    internal class PopulationPyramid
    {
        private const string ADDRESS = "A1:B12";

        /// <summary>
        /// Column 1 holds a band label and column 2 its share. Rows 1 to 12 across two columns give
        /// the 24 cells covered by A1:B12. The shares are text with a percent sign and add up to
        /// 100 (7+8+10+12+15+14+12+13+6+2+1). Adding a band means adding two cells and moving
        /// ADDRESS to the new last row.
        /// </summary>
        internal static void Create(ChartWorksheet chartWorksheet)
        {
            chartWorksheet.NeoChartRangeAddress = ADDRESS;
            chartWorksheet.Cells.Add(new ChartCell(1, 1, ""));
            chartWorksheet.Cells.Add(new ChartCell(1, 2, "Series1"));
            chartWorksheet.Cells.Add(new ChartCell(2, 1, "[0-9]"));
            chartWorksheet.Cells.Add(new ChartCell(2, 2, "7%"));
            chartWorksheet.Cells.Add(new ChartCell(3, 1, "[10-19]"));
            chartWorksheet.Cells.Add(new ChartCell(3, 2, "8%"));
            chartWorksheet.Cells.Add(new ChartCell(4, 1, "[20-29]"));
            chartWorksheet.Cells.Add(new ChartCell(4, 2, "10%"));
            chartWorksheet.Cells.Add(new ChartCell(5, 1, "[30-39]"));
            chartWorksheet.Cells.Add(new ChartCell(5, 2, "12%"));
            chartWorksheet.Cells.Add(new ChartCell(6, 1, "[40-49]"));
            chartWorksheet.Cells.Add(new ChartCell(6, 2, "15%"));
            chartWorksheet.Cells.Add(new ChartCell(7, 1, "[50-59]"));
            chartWorksheet.Cells.Add(new ChartCell(7, 2, "14%"));
            chartWorksheet.Cells.Add(new ChartCell(8, 1, "[60-69]"));
            chartWorksheet.Cells.Add(new ChartCell(8, 2, "12%"));
            chartWorksheet.Cells.Add(new ChartCell(9, 1, "[70-79]"));
            chartWorksheet.Cells.Add(new ChartCell(9, 2, "13%"));
            chartWorksheet.Cells.Add(new ChartCell(10, 1, "[80-89]"));
            chartWorksheet.Cells.Add(new ChartCell(10, 2, "6%"));
            chartWorksheet.Cells.Add(new ChartCell(11, 1, "[90-99]"));
            chartWorksheet.Cells.Add(new ChartCell(11, 2, "2%"));
            chartWorksheet.Cells.Add(new ChartCell(12, 1, "[100+]"));
            chartWorksheet.Cells.Add(new ChartCell(12, 2, "1%"));
        }
    }
}
