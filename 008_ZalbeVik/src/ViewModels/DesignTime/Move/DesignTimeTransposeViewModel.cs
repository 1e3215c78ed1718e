/*
 * Gives the designer the transpose view model exactly as its default constructor builds it.
 */
using Microsoft.Office.Interop.Excel;
using ZalbeVik.ViewModels.Move;

namespace ZalbeVik.ViewModels.DesignTime.Move
{
    internal class DesignTimeTransposeViewModel : TransposeViewModel
    {
        public DesignTimeTransposeViewModel()
        {
        }
    }
}
