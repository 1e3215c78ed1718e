/*
 * Gives the designer the template insertion view model exactly as its base constructor builds it.
 */
using PowerUser.ViewModels;
using ZalbeVik.ViewModels.Library.Templates;

namespace ZalbeVik.ViewModels.DesignTime.Library
{
    internal class DesignTimeInsertExcelTemplatesViewModel : InsertExcelTemplatesViewModel
    {

        public DesignTimeInsertExcelTemplatesViewModel() : base()
        {
        }
    }
}
