// Stand-in for Microsoft.Office.Interop.Excel: a text frame's vertical overflow (whether text beyond the shape shows).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlOartVerticalOverflow { xlOartVerticalOverflowOverflow = 0, xlOartVerticalOverflowClip = 1, xlOartVerticalOverflowEllipsis = 2 }

    public partial class TextFrame
    {
        public XlOartVerticalOverflow VerticalOverflow { get; set; } = XlOartVerticalOverflow.xlOartVerticalOverflowOverflow;
    }
}
