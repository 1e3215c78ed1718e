/*
 * Holds a left and top position; Helper.GetDpiAwarePoint returns one in device-independent units.
 */
namespace PuCommon.Model.Helpers
{
    public class PuPoint
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public PuPoint(double left, double top)
        {
            Left = left;
            Top = top;
        }
    }
}
