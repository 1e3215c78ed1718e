/*
 * Gives the designer a Waterfall task pane whose chart title is set to a sample text.
 */
using ZalbeVik.ViewModels.Charts.Waterfall;

namespace ZalbeVik.ViewModels.DesignTime.Charts
{
    internal class DesignTimeTaskPaneWaterfallViewModel : TaskPaneWaterfallViewModel
    {
        public DesignTimeTaskPaneWaterfallViewModel()
        {
            ExcelChartTitle = "Waterfall chart title";
        }
    }
}
