/*
 * Gives the designer the remove-characters view model exactly as its constructor builds it.
 */
using ZalbeVik.ViewModels.Text;

namespace ZalbeVik.ViewModels.DesignTime.Text
{
    internal class DesignTimeCharacterRemoveViewModel : CharacterRemoveViewModel
    {
        public DesignTimeCharacterRemoveViewModel()
        {
        }
    }
}
