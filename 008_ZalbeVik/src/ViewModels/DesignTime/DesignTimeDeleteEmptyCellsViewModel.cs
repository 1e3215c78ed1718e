/*
 * Gives the designer the delete-empty-cells view model exactly as its base builds it.
 */
namespace ZalbeVik.ViewModels.DesignTime
{
    internal class DesignTimeDeleteEmptyCellsViewModel : DeleteEmptyCellsViewModel
    {
        public DesignTimeDeleteEmptyCellsViewModel() : base()
        {
        }
    }
}
