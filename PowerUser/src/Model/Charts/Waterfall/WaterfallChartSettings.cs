/*
 * Settings for waterfall charts. They add a list of category rows, the index of the current
 * category, a total flag and a connectors option that starts on.
 */
using System.Collections.Generic;
using PowerUser.ViewModels.Charts;

namespace PowerUser.Model.Charts.Waterfall
{
    public class WaterfallChartSettings : ChartSettings
    {
        public List<PuCategoryViewModel> Categories { get; set; } = new List<PuCategoryViewModel>();
        public int CurrentCategoriesIndex { get; set; }
        public bool IsTotal { get; set; }
        public bool Connectors { get; set; } = true;
    }
}
