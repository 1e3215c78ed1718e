/*
 * Pairs a series index with its formula text. The constructor sets both, and both stay mutable.
 */
namespace ZalbeVik.Model.Library.Charts
{
    public class ChartSeries
    {
        public int Index { get; set; }
        public string Formula { get; set; }
        
        public ChartSeries(int index, string formula)
        {
            Index = index;
            Formula = formula;
        }
    }
}
