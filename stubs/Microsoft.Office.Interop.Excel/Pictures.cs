// Stand-in for Excel's Worksheet.Pictures (Microsoft.Office.Interop.Excel, a hidden legacy collection): pasting copied
// cells as a picture, which, linked, follows the cells it shows.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public partial class _Worksheet
    {
        public Pictures Pictures(object Index = null) => new Pictures(this);
    }

    public partial class Pictures
    {
        readonly _Worksheet _sheet;
        internal Pictures(_Worksheet sheet) { _sheet = sheet; }

        /// <summary>A picture of the copied cells at the active cell; linked, its Formula names those cells.</summary>
        public Picture Paste(object Link = null)
        {
            if (!(_sheet.Application.Clipboard is Range copied)) throw new System.Runtime.InteropServices.COMException("Paste method of Pictures class failed");
            var target = _sheet.Application.ActiveCellOf(_sheet);
            var shape = _sheet.Shapes.AddNew(MsoShapeType.msoPicture, "Picture", (float)target.Left, (float)target.Top, (float)copied.Width, (float)copied.Height);
            shape.Select();
            return new Picture(shape, !A1.IsMissing(Link) && System.Convert.ToBoolean(Link) ? copied.get_Address(External: true) : string.Empty);
        }
    }

    public partial class Picture
    {
        readonly Shape _shape;
        internal Picture(Shape shape, string formula) { _shape = shape; Formula = formula; }
        public string Name => _shape.Name;
        public string Formula { get; set; }
    }
}
