// Stand-in for ExcelDna.Integration: ExcelMissing, the value Excel-DNA passes to an object parameter whose
// argument was left out.
namespace ExcelDna.Integration
{
    public sealed class ExcelMissing
    {
        public static readonly ExcelMissing Value = new ExcelMissing();

        private ExcelMissing() { }
    }
}
