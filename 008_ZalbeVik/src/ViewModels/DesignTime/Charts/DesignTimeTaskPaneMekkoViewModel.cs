/*
 * Gives the designer a Mekko task pane whose chart title is a sample text.
 */
using ZalbeVik.ViewModels.Charts.Mekko;

namespace ZalbeVik.ViewModels.DesignTime.Charts
{
    internal class DesignTimeTaskPaneMekkoViewModel : TaskPaneMekkoViewModel
    {
        public DesignTimeTaskPaneMekkoViewModel()
        {
            ExcelChartTitle = "Mekko chart title";
        }
    }
}
