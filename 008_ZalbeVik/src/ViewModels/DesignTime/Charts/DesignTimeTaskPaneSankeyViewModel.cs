/*
 * Gives the designer a Sankey task pane whose chart title is a sample text.
 */
using ZalbeVik.ViewModels.Charts.Sankey;

namespace ZalbeVik.ViewModels.DesignTime.Charts
{
    internal class DesignTimeTaskPaneSankeyViewModel : TaskPaneSankeyViewModel
    {
        public DesignTimeTaskPaneSankeyViewModel()
        {
            ExcelChartTitle = "Saneky chart title";
        }
    }
}
