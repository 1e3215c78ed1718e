/*
 * Gives the designer the concatenate view model exactly as its base builds it.
 */
namespace ZalbeVik.ViewModels.DesignTime
{
    internal class DesignTimeConcatenateViewModel : ConcatenateViewModel
    {
        public DesignTimeConcatenateViewModel()
        {
        }
    }
}
