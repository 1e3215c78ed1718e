/*
 * Gives the designer the find view model exactly as its base builds it.
 */
namespace ZalbeVik.ViewModels.DesignTime
{
    internal class DesignTimeExcelFindViewModel : ExcelFindViewModel
    {
        public DesignTimeExcelFindViewModel() : base()
        {
        }
    }
}
