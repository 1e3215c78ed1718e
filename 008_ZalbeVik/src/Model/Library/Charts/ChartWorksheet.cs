/*
 * Collects the cells, ranges and series for one chart's data sheet, together with its name and a
 * flag fixed at construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalbeVik.Model.Library.Charts
{
    public class ChartWorksheet
    {
        public List<ChartCell> Cells { get; set; } = new List<ChartCell>();
        public List<ChartRange> Ranges { get; set; } =new List<ChartRange>();
        /// <summary>
        /// Recomputed from Ranges on every read as a new list, so adding items to the result does
        /// not change Ranges.
        /// </summary>
        public List<ChartRange> Tables => Ranges.Where(r => r.IsTable).ToList();
        public List<ChartSeries> SeriesCollection { get; set; } = new List<ChartSeries>();
        /// <summary>
        /// This property is get-only, so it can be set only through the constructor.
        /// </summary>
        public bool IsNeoChart { get; }
        public string NeoChartRangeAddress { get; set; }
        public string Name { get; set; }

        public ChartWorksheet(bool isNeoChart)
        {
            IsNeoChart = isNeoChart;
        }
    }
}
