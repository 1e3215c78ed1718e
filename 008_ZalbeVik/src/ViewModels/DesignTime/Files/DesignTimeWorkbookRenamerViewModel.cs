/*
 * Gives the designer the workbook renamer exactly as its base constructs it.
 */
using ZalbeVik.ViewModels.Files;

namespace ZalbeVik.ViewModels.DesignTime.Files
{
    internal class DesignTimeWorkbookRenamerViewModel : WorkbookRenamerViewModel
    {
        public DesignTimeWorkbookRenamerViewModel()
        {
        }
    }
}
