// Stand-in for Excel's Range (Microsoft.Office.Interop.Excel): the member the add-in's "calculate selection" calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial class Range
    {
        /// <summary>The stand-in evaluates no formulas, so there is nothing to recalculate.</summary>
        public object Calculate() => true;
    }
}
