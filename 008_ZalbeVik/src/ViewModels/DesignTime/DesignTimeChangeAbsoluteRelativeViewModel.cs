/*
 * Gives the designer the absolute/relative view model exactly as its base builds it.
 */
namespace ZalbeVik.ViewModels.DesignTime
{
    internal class DesignTimeChangeAbsoluteRelativeViewModel : ChangeAbsoluteRelativeViewModel
    {
        public DesignTimeChangeAbsoluteRelativeViewModel() : base()
        {
        }
    }
}
