/*
 * Gives the designer a calendar cell view model built by the base constructor, with no range set.
 */
using ZalbeVik.ViewModels.Contextual;

namespace ZalbeVik.ViewModels.DesignTime.Contextual
{
    internal class DesignTimeCellCalendarContextualExcelViewModel : CellCalendarContextualExcelViewModel
    {
        public DesignTimeCellCalendarContextualExcelViewModel() : base()
        {
        }
    }
}
