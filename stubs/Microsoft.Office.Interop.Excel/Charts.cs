// Stand-in for Microsoft.Office.Interop.Excel: charts held in memory: embedded chart objects (a chart shape on a
// worksheet) and chart sheets, with their source range and their chart and plot areas. Pasting a copied picture places it on the chart;
// Export writes an image of the chart's size.
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public partial class ChartObjects : IEnumerable
    {
        readonly _Worksheet _sheet;
        internal ChartObjects(_Worksheet sheet) { _sheet = sheet; }

        System.Collections.Generic.List<ChartObject> Items => _sheet.Shapes.Items.Where(s => s.ChartValue != null).Select(s => new ChartObject(s)).ToList();

        public int Count => Items.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public ChartObject this[object Index] => Item(Index);
        public ChartObject Item(object Index) => Index is string name ? Items.First(c => c.Name == name) : Items[Convert.ToInt32(Index) - 1];

        public ChartObject Add(double Left, double Top, double Width, double Height)
        {
            var shape = _sheet.Shapes.AddChart2(null, null, Left, Top, Width, Height);
            return new ChartObject(shape);
        }

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public partial class ChartObject
    {
        readonly Shape _shape;
        internal ChartObject(Shape shape) { _shape = shape; }

        public Chart Chart => _shape.ChartValue;
        public Shape ShapeRange => _shape;
        public string Name { get => _shape.Name; set => _shape.Name = value; }
        public double Left { get => _shape.Left; set => _shape.Left = (float)value; }
        public double Top { get => _shape.Top; set => _shape.Top = (float)value; }
        public double Width { get => _shape.Width; set => _shape.Width = (float)value; }
        public double Height { get => _shape.Height; set => _shape.Height = (float)value; }
        public dynamic Parent => _shape.Owner.Sheet;
        public void Delete() => _shape.Delete();
        public void Select(object Replace = null) => _shape.Select(Replace);
        public void Activate() => _shape.Select();
    }

    public partial class _Chart
    {
        readonly Shape _shape;
        readonly Workbook _workbook;

        internal _Chart(Shape shape) { _shape = shape; ChartArea = new ChartArea(this); PlotArea = new PlotArea(this); }

        internal _Chart(Workbook workbook, string name) : this((Shape)null) { _workbook = workbook; _name = name; }

        string _name;
        internal float AreaWidth => _shape?.Width ?? 720;
        internal float AreaHeight => _shape?.Height ?? 432;

        public string Name { get => _shape?.Name ?? _name; set { if (_shape != null) _shape.Name = value; else _name = value; } }
        public dynamic Parent => _shape != null ? (object)new ChartObject(_shape) : _workbook;
        public Workbook Workbook => _workbook ?? _shape.Owner.Sheet.Workbook;
        public Application Application => Workbook.Application;
        public ChartArea ChartArea { get; }
        public PlotArea PlotArea { get; }
        public XlChartType ChartType { get; set; } = XlChartType.xlColumnClustered;
        public bool HasTitle { get; set; }
        public bool HasLegend { get; set; } = true;

        /// <summary>The range the chart shows (null while it shows none).</summary>
        internal Range SourceData;

        /// <summary>
        /// PlotBy is ignored and the range is only stored; in Excel it chooses whether series come
        /// from rows or from columns.
        /// </summary>
        public void SetSourceData(Range Source, object PlotBy = null) => SourceData = Source;

        /// <summary>The picture last pasted onto the chart (null while there is none).</summary>
        internal object Picture;

        public void Paste(object Type = null)
        {
            // Type is ignored and whatever the clipboard holds becomes the chart's picture;
            // Excel's Chart.Paste also adds copied cells to the chart as data.
            Picture = Application.Clipboard ?? throw new COMException("Paste method of Chart class failed");
        }

        /// <summary>Writes the chart as an image of its size (96 dots per inch) in the format that the file name's extension names.</summary>
        public bool Export(string Filename, object FilterName = null, object Interactive = null)
        {
            // The image is a blank white bitmap of the chart's size, and FilterName and
            // Interactive are ignored; Excel draws the chart itself into the file.
            using (var bitmap = new System.Drawing.Bitmap(Math.Max(1, (int)Math.Round(AreaWidth * 96 / 72)), Math.Max(1, (int)Math.Round(AreaHeight * 96 / 72))))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap)) graphics.Clear(System.Drawing.Color.White);
                string extension = System.IO.Path.GetExtension(Filename).ToLowerInvariant();
                var format = extension == ".jpg" || extension == ".jpeg" ? System.Drawing.Imaging.ImageFormat.Jpeg : extension == ".gif" ? System.Drawing.Imaging.ImageFormat.Gif : extension == ".bmp" ? System.Drawing.Imaging.ImageFormat.Bmp : System.Drawing.Imaging.ImageFormat.Png;
                bitmap.Save(Filename, format);
            }
            return true;
        }

        public void Activate()
        {
            if (_shape != null) _shape.Select();
            else { Workbook.Activate(); Workbook.ActiveSheet = this; }
        }

        public void Delete()
        {
            if (_shape != null) _shape.Delete();
            else Workbook.Sheets.Remove(this);
        }
    }

    public partial class Chart : _Chart
    {
        internal Chart(Shape shape) : base(shape) { }
        internal Chart(Workbook workbook, string name) : base(workbook, name) { }
    }

    /// <summary>The whole chart's box: its size is the chart object's.</summary>
    public partial class ChartArea
    {
        readonly _Chart _chart;
        internal ChartArea(_Chart chart) { _chart = chart; }
        public double Left { get; set; }
        public double Top { get; set; }
        /// <summary>
        /// Setting Width or Height here changes nothing; in Excel it resizes the chart area.
        /// </summary>
        public double Width { get => _chart.AreaWidth; set { } }
        public double Height { get => _chart.AreaHeight; set { } }
    }

    /// <summary>The plot area inside the chart area; the inside box leaves room for the axes' labels.</summary>
    public partial class PlotArea
    {
        const double Margin = 7, AxisRoom = 20;
        readonly _Chart _chart;
        double? _left, _top, _width, _height;
        internal PlotArea(_Chart chart) { _chart = chart; }

        public double Left { get => _left ?? Margin; set => _left = value; }
        public double Top { get => _top ?? Margin; set => _top = value; }
        public double Width { get => _width ?? _chart.AreaWidth - 2 * Margin; set => _width = value; }
        public double Height { get => _height ?? _chart.AreaHeight - 2 * Margin; set => _height = value; }
        public double InsideLeft { get => Left + AxisRoom; set => Left = value - AxisRoom; }
        public double InsideTop { get => Top; set => Top = value; }
        public double InsideWidth { get => Width - AxisRoom; set => Width = value + AxisRoom; }
        public double InsideHeight { get => Height - AxisRoom; set => Height = value + AxisRoom; }
    }
}
