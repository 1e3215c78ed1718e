/*
 * A PuColor held for the chart task panes' lists of series.
 */
using PuCommon.Model;

namespace PowerUser.ViewModels
{
    public class PuColorViewModel
    {
        public PuColor PuColor { get; set; }

        public PuColorViewModel(PuColor puColor)
        {
            PuColor = puColor;
        }
    }
}
