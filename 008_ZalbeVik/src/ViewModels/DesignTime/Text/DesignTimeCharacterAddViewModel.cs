/*
 * Gives the designer the add-characters view model exactly as its base constructor builds it.
 */
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers.Extensions;
using ZalbeVik.ViewModels.Text;

namespace ZalbeVik.ViewModels.DesignTime.Text
{
    internal class DesignTimeCharacterAddViewModel : CharacterAddViewModel
    {
        public DesignTimeCharacterAddViewModel() : base()
        {
        }
    }
}
