/*
 * A cell to write at a Row/Col position, holding its content as text in Formula. The constructor
 * leaves NumberFormat unset.
 */
namespace ZalbeVik.Model.Library.Charts
{
    public class ChartCell
    {
        public int Row { get; set; }
        public int Col { get; set; }
        public string Formula { get; set; }
        public string NumberFormat { get; set; }
        public ChartCell(int row, int col, string formula)
        {
            Row = row;
            Col = col;
            Formula = formula;
        }
    }
}
