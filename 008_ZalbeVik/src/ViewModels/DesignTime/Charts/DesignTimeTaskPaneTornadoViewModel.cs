/*
 * Gives the designer a Tornado task pane whose chart title is a sample text.
 */
using ZalbeVik.ViewModels.Charts.Tornado;

namespace ZalbeVik.ViewModels.DesignTime.Charts
{
    internal class DesignTimeTaskPaneTornadoViewModel : TaskPaneTornadoViewModel
    {
        public DesignTimeTaskPaneTornadoViewModel()
        {
            ExcelChartTitle = "Tornado chart title";
        }
    }
}
