/*
 * Gives the designer the maps task pane with sample options: range colouring rather than gradient,
 * and area names, cities and values all shown.
 */
using ZalbeVik.ViewModels.Maps;

namespace ZalbeVik.ViewModels.DesignTime.Library.Maps
{
    internal class DesignTimeTaskPaneMapsViewModel : TaskPaneMapsViewModel
    {
        public DesignTimeTaskPaneMapsViewModel() : base()
        {
            IsGradientChecked = false;
            IsRangesChecked = true;
            IsMapWithAreaNames = true;
            IsMapWithCity = true;
            IsMapWithValues = true;
        }
    }
}
