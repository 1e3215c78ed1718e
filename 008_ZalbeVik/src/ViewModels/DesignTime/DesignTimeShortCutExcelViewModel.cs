/*
 * Runs Initialize in the constructor, so the designer sees the view model after initialization.
 */
namespace ZalbeVik.ViewModels.DesignTime
{
    internal class DesignTimeShortCutExcelViewModel : ShortCutExcelViewModel
    {
        public DesignTimeShortCutExcelViewModel() : base()
        {
            Initialize();
        }
    }
}
