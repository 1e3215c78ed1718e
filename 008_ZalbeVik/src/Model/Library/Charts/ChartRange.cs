/*
 * A named address on a sheet, with optional position, size, sheet name and a table flag. The
 * constructor sets only Address and Name, so the numbers stay zero and IsTable stays false.
 */
namespace ZalbeVik.Model.Library.Charts
{
    public class ChartRange
    {
        public int Row { get; set; }
        public int Col { get; set; }
        public int Rows { get; set; }
        public int Cols { get; set; }
        public string Address { get; set; }
        public string SheetName { get; set; }
        public string Name { get; set; }
        public bool IsTable { get; set; }

        public ChartRange(string address, string name)
        {
            Address = address;
            Name = name;
        }
    }
}
