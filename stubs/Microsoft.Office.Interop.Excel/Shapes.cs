// Stand-in for Microsoft.Office.Interop.Excel: the drawing layer of a worksheet held in memory: shapes (name,
// alternative text, geometry, text, fill, line, effects, z-order, grouping, connectors), shape ranges, the selected
// drawing objects, and charts (chart objects, chart and plot areas). Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public partial class Shapes : IEnumerable
    {
        internal readonly _Worksheet Sheet;
        internal readonly List<Shape> Items = new List<Shape>();
        int _lastId;
        internal Shapes(_Worksheet sheet) { Sheet = sheet; Range = new ShapeRangeIndexer(this); }

        public int Count => Items.Count;
        public dynamic Parent => Sheet;
        public Application Application => Sheet.Application;

        /// <summary>Range[Index]: the shapes named or numbered by Index (one, or an array of them).</summary>
        public ShapeRangeIndexer Range { get; }

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public Shape this[object Index] => Item(Index);

        public Shape Item(object Index)
        {
            if (Index is string name)
            {
                return Find(name) ?? throw new ArgumentException("The item with the specified name wasn't found.");
            }
            int i = Convert.ToInt32(Index);
            return i >= 1 && i <= Items.Count ? Items[i - 1] : throw new ArgumentException("The index into the specified collection is out of bounds.");
        }

        internal Shape Find(string name) => All().FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        internal IEnumerable<Shape> All() => Items.SelectMany(s => new[] { s }.Concat(s.GroupItems.Items));

        internal Shape AddNew(MsoShapeType type, string baseName, float left, float top, float width, float height)
        {
            int id = ++_lastId;
            var shape = new Shape(this, id) { Type = type, Name = baseName + " " + id, Left = left, Top = top, Width = width, Height = height };
            Items.Add(shape);
            return shape;
        }

        public Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height)
        {
            // Any auto shape other than an oval is named "Rectangle N" in this stub, whereas Excel
            // names a new shape after its own shape type.
            var shape = AddNew(MsoShapeType.msoAutoShape, Type == MsoAutoShapeType.msoShapeOval ? "Oval" : "Rectangle", Left, Top, Width, Height);
            shape.AutoShapeType = Type;
            return shape;
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            var shape = AddNew(MsoShapeType.msoTextBox, "TextBox", Left, Top, Width, Height);
            shape.TextFrame2.Orientation = Orientation;
            shape.Line.Visible = MsoTriState.msoFalse;
            return shape;
        }

        public Shape AddLabel(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            var shape = AddTextbox(Orientation, Left, Top, Width, Height);
            shape.Fill.Visible = MsoTriState.msoFalse;
            return shape;
        }

        public Shape AddConnector(MsoConnectorType Type, float BeginX, float BeginY, float EndX, float EndY)
        {
            var shape = AddNew(MsoShapeType.msoAutoShape, Type == MsoConnectorType.msoConnectorCurve ? "Curved Connector" : "Straight Connector", Math.Min(BeginX, EndX), Math.Min(BeginY, EndY), Math.Abs(EndX - BeginX), Math.Abs(EndY - BeginY));
            shape.Connector = MsoTriState.msoTrue;
            shape.ConnectorFormat.Type = Type;
            shape.Fill.Visible = MsoTriState.msoFalse;
            return shape;
        }

        public Shape AddLine(float BeginX, float BeginY, float EndX, float EndY)
        {
            var shape = AddNew(MsoShapeType.msoLine, "Straight Connector", Math.Min(BeginX, EndX), Math.Min(BeginY, EndY), Math.Abs(EndX - BeginX), Math.Abs(EndY - BeginY));
            shape.Fill.Visible = MsoTriState.msoFalse;
            return shape;
        }

        /// <summary>A picture of a file; width or height -1 keeps the picture's own size, read from the file when it is an image.</summary>
        public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            // LinkToFile and SaveWithDocument are ignored in this stub, which keeps only the
            // file's path, whereas Excel links to or embeds the picture as these arguments say.
            if (!System.IO.File.Exists(Filename)) throw new System.IO.FileNotFoundException("The specified file wasn't found.", Filename);
            if (Width < 0 || Height < 0)
            {
                using (var image = System.Drawing.Image.FromFile(Filename))
                {
                    Width = Width < 0 ? image.Width * 72f / 96 : Width;
                    Height = Height < 0 ? image.Height * 72f / 96 : Height;
                }
            }
            var shape = AddNew(MsoShapeType.msoPicture, "Picture", Left, Top, Width, Height);
            shape.PictureFile = Filename;
            return shape;
        }

        /// <summary>A freeform through the points, an array of (x, y) rows.</summary>
        public Shape AddPolyline(object SafeArrayOfPoints)
        {
            var points = (float[,])SafeArrayOfPoints;
            var xs = Enumerable.Range(0, points.GetLength(0)).Select(i => points[i, 0]).ToList();
            var ys = Enumerable.Range(0, points.GetLength(0)).Select(i => points[i, 1]).ToList();
            // Only the bounding box of the points is kept in this stub; the points themselves are
            // not stored, whereas an Excel freeform keeps them as its nodes.
            return AddNew(MsoShapeType.msoFreeform, "Freeform", xs.Min(), ys.Min(), xs.Max() - xs.Min(), ys.Max() - ys.Min());
        }

        public Shape AddChart2(object Style = null, object XlChartType = null, object Left = null, object Top = null, object Width = null, object Height = null, object NewLayout = null)
        {
            float ToF(object o, float d) => A1.IsMissing(o) ? d : Convert.ToSingle(o);
            // Style, XlChartType and NewLayout are ignored in this stub, which gives a blank
            // Chart, whereas Excel applies the chart type, style and layout.
            var shape = AddNew(MsoShapeType.msoChart, "Chart", ToF(Left, 0), ToF(Top, 0), ToF(Width, 360), ToF(Height, 216));
            shape.ChartValue = new Chart(shape);
            return shape;
        }

        public void SelectAll()
        {
            Sheet.Application.SetSelection(new DrawingObjects(new ShapeRange(Sheet, Items.ToList())));
        }

        internal void Remove(Shape shape)
        {
            Items.Remove(shape);
            foreach (var group in Items) group.GroupItems.Items.Remove(shape);
        }

        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    public partial class ShapeRangeIndexer
    {
        readonly Shapes _shapes;
        internal ShapeRangeIndexer(Shapes shapes) { _shapes = shapes; }

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public ShapeRange this[object Index]
        {
            get
            {
                var keys = Index is Array array ? array.Cast<object>() : new[] { Index };
                return new ShapeRange(_shapes.Sheet, keys.Select(_shapes.Item).ToList());
            }
        }
    }

    public partial class Shape
    {
        internal readonly Shapes Owner;
        internal Shape(Shapes owner, int id)
        {
            Owner = owner;
            ID = id;
            GroupItems = new GroupShapes(this);
            ConnectorFormat = new ConnectorFormat(this);
            TextFrame = new TextFrame(this);
        }

        internal Chart ChartValue;
        internal string PictureFile;

        public int ID { get; }
        public string Name { get; set; }
        public string AlternativeText { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public MsoShapeType Type { get; internal set; }
        public MsoAutoShapeType AutoShapeType { get; set; } = MsoAutoShapeType.msoShapeRectangle;
        public float Rotation { get; set; }
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public MsoTriState LockAspectRatio { get; set; } = MsoTriState.msoFalse;
        public MsoTriState HorizontalFlip { get; internal set; } = MsoTriState.msoFalse;
        public MsoTriState VerticalFlip { get; internal set; } = MsoTriState.msoFalse;
        public MsoTriState Connector { get; internal set; } = MsoTriState.msoFalse;
        public XlPlacement Placement { get; set; } = XlPlacement.xlMoveAndSize;
        public string OnAction { get; set; } = string.Empty;
        public dynamic Parent => Owner.Sheet;
        public Application Application => Owner.Application;

        float _left, _top, _width, _height;

        /// <summary>Moving a group moves its members with it.</summary>
        public float Left { get => _left; set { foreach (var item in GroupItems.Items) item.Left += value - _left; _left = value; } }
        public float Top { get => _top; set { foreach (var item in GroupItems.Items) item.Top += value - _top; _top = value; } }

        public float Width
        {
            get => _width;
            set { if (LockAspectRatio == MsoTriState.msoTrue && _width > 0) _height = _height * value / _width; _width = value; }
        }

        public float Height
        {
            get => _height;
            set { if (LockAspectRatio == MsoTriState.msoTrue && _height > 0) _width = _width * value / _height; _height = value; }
        }

        public FillFormat Fill { get; } = new FillFormat();
        public LineFormat Line { get; } = new LineFormat();
        public ShadowFormat Shadow { get; } = new ShadowFormat();
        public ThreeDFormat ThreeD { get; } = new ThreeDFormat();
        public GlowFormat Glow { get; } = new GlowFormat();
        public SoftEdgeFormat SoftEdge { get; } = new SoftEdgeFormat();
        public Microsoft.Office.Core.ReflectionFormat Reflection { get; } = new Microsoft.Office.Core.ReflectionFormat();
        public TextFrame TextFrame { get; }
        public TextFrame2 TextFrame2 { get; } = new TextFrame2();
        public ConnectorFormat ConnectorFormat { get; }
        public GroupShapes GroupItems { get; }
        public Shape ParentGroup => Owner.Items.FirstOrDefault(g => g.GroupItems.Items.Contains(this)) ?? throw new COMException("This member can only be accessed for a group.");
        public MsoTriState HasChart => ChartValue != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public Chart Chart => ChartValue ?? throw new COMException("This member can only be accessed for a chart object.");
        public int ZOrderPosition => Owner.Items.IndexOf(this) + 1;
        public Range TopLeftCell => CellAt(Left, Top);
        public Range BottomRightCell => CellAt(Left + Width, Top + Height);

        Range CellAt(double x, double y)
        {
            var sheet = Owner.Sheet;
            int r = 1, c = 1;
            while (sheet.TopOf(r + 1) <= y && r < A1.MaxRows) r++;
            while (sheet.LeftOf(c + 1) <= x && c < A1.MaxColumns) c++;
            return new Range(sheet, new Area(r, c, r, c));
        }

        /// <summary>Selects the shape, alone or (Replace false) added to the shapes already selected.</summary>
        public void Select(object Replace = null)
        {
            var sheet = Owner.Sheet;
            var current = Application.ActiveWindowFor(sheet).SelectionOf(sheet) as DrawingObjects;
            var items = !A1.IsMissing(Replace) && !Convert.ToBoolean(Replace) && current != null ? current.ShapeRange.Items.Concat(new[] { this }).Distinct().ToList() : new List<Shape> { this };
            Application.SetSelection(new DrawingObjects(new ShapeRange(sheet, items)));
        }

        public void Delete() => Owner.Remove(this);

        public void ZOrder(MsoZOrderCmd ZOrderCmd)
        {
            var items = Owner.Items;
            int i = items.IndexOf(this);
            if (i < 0) return;
            items.RemoveAt(i);
            switch (ZOrderCmd)
            {
                case MsoZOrderCmd.msoSendToBack: items.Insert(0, this); break;
                case MsoZOrderCmd.msoBringForward: items.Insert(Math.Min(i + 1, items.Count), this); break;
                case MsoZOrderCmd.msoSendBackward: items.Insert(Math.Max(i - 1, 0), this); break;
                default: items.Add(this); break;
            }
        }

        public void Flip(MsoFlipCmd FlipCmd)
        {
            if (FlipCmd == MsoFlipCmd.msoFlipHorizontal) HorizontalFlip = HorizontalFlip == MsoTriState.msoTrue ? MsoTriState.msoFalse : MsoTriState.msoTrue;
            else VerticalFlip = VerticalFlip == MsoTriState.msoTrue ? MsoTriState.msoFalse : MsoTriState.msoTrue;
        }

        public void IncrementLeft(float Increment) => Left += Increment;
        public void IncrementTop(float Increment) => Top += Increment;
        public void IncrementRotation(float Increment) => Rotation += Increment;

        public void Copy() => Application.Clipboard = new ClipboardPicture { Width = Width, Height = Height, Source = this };

        /// <summary>
        /// Appearance and Format are ignored in this stub, which does the same as Copy, whereas
        /// Excel uses them to choose how the picture is rendered.
        /// </summary>
        public void CopyPicture(object Appearance = null, object Format = null) => Copy();

        public ShapeRange Ungroup()
        {
            var members = GroupItems.Items.ToList();
            if (members.Count == 0) throw new COMException("This member can only be accessed for a group.");
            int at = Owner.Items.IndexOf(this);
            Owner.Items.Remove(this);
            Owner.Items.InsertRange(Math.Max(0, at), members);
            GroupItems.Items.Clear();
            return new ShapeRange(Owner.Sheet, members);
        }

        public Shape Duplicate()
        {
            // Only the type, name stem, alternative text, auto shape type and text are carried
            // over in this stub, whereas Excel's duplicate keeps all of the shape's formatting,
            // such as fill and line.
            var copy = Owner.AddNew(Type, Name.Split(' ')[0], Left + 10, Top + 10, Width, Height);
            copy.AlternativeText = AlternativeText;
            copy.AutoShapeType = AutoShapeType;
            copy.TextFrame2.TextRange.Text = TextFrame2.TextRange.Text;
            return copy;
        }
    }

    public partial class GroupShapes : IEnumerable
    {
        internal readonly List<Shape> Items = new List<Shape>();
        readonly Shape _group;
        internal GroupShapes(Shape group) { _group = group; }
        public int Count => Items.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Shape this[object Index] => Item(Index);
        public Shape Item(object Index) => Index is string name ? Items.First(s => s.Name == name) : Items[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    /// <summary>A set of shapes of one sheet; single-shape properties read the first shape and write all of them.</summary>
    public partial class ShapeRange : IEnumerable
    {
        internal readonly _Worksheet Sheet;
        internal readonly List<Shape> Items;
        internal ShapeRange(_Worksheet sheet, List<Shape> items) { Sheet = sheet; Items = items; }

        Shape First => Items.Count > 0 ? Items[0] : throw new COMException("The index into the specified collection is out of bounds.");

        public int Count => Items.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Shape this[object Index] => Item(Index);
        public Shape Item(object Index) => Index is string name ? Items.First(s => s.Name == name) : Items[Convert.ToInt32(Index) - 1];
        public dynamic Parent => Sheet;
        public Application Application => Sheet.Application;

        public string Name { get => First.Name; set => First.Name = value; }
        public string AlternativeText { get => First.AlternativeText; set { foreach (var s in Items) s.AlternativeText = value; } }
        public string Title { get => First.Title; set { foreach (var s in Items) s.Title = value; } }
        public MsoShapeType Type => Items.Count == 1 ? First.Type : MsoShapeType.msoShapeTypeMixed;
        public float Left { get => First.Left; set { foreach (var s in Items) s.Left = value; } }
        public float Top { get => First.Top; set { foreach (var s in Items) s.Top = value; } }
        public float Width { get => First.Width; set { foreach (var s in Items) s.Width = value; } }
        public float Height { get => First.Height; set { foreach (var s in Items) s.Height = value; } }
        public float Rotation { get => First.Rotation; set { foreach (var s in Items) s.Rotation = value; } }
        public MsoTriState LockAspectRatio { get => Items.Select(s => s.LockAspectRatio).Distinct().Count() == 1 ? First.LockAspectRatio : MsoTriState.msoTriStateMixed; set { foreach (var s in Items) s.LockAspectRatio = value; } }
        public FillFormat Fill => First.Fill;
        public LineFormat Line => First.Line;
        public ShadowFormat Shadow => First.Shadow;
        public ThreeDFormat ThreeD => First.ThreeD;
        public TextFrame TextFrame => First.TextFrame;
        public TextFrame2 TextFrame2 => First.TextFrame2;
        public GroupShapes GroupItems => First.GroupItems;
        public MsoTriState HasChart => First.HasChart;
        public Chart Chart => First.Chart;

        /// <summary>Makes the shapes one group shape ("Group N") spanning them, in place of the first member.</summary>
        public Shape Group()
        {
            var shapes = Sheet.Shapes;
            float left = Items.Min(s => s.Left), top = Items.Min(s => s.Top);
            var group = shapes.AddNew(MsoShapeType.msoGroup, "Group", left, top, Items.Max(s => s.Left + s.Width) - left, Items.Max(s => s.Top + s.Height) - top);
            shapes.Items.Remove(group);
            shapes.Items.Insert(Items.Max(s => shapes.Items.IndexOf(s)) - Items.Count + 1, group);
            foreach (var s in Items) shapes.Items.Remove(s);
            group.GroupItems.Items.AddRange(Items);
            return group;
        }

        public ShapeRange Ungroup() => new ShapeRange(Sheet, Items.SelectMany(s => s.Ungroup().Items).ToList());

        public void Select(object Replace = null)
        {
            if (!A1.IsMissing(Replace) && !Convert.ToBoolean(Replace)) { foreach (var s in Items) s.Select(false); return; }
            Sheet.Application.SetSelection(new DrawingObjects(new ShapeRange(Sheet, Items.ToList())));
        }

        public void Delete() { foreach (var s in Items.ToList()) s.Delete(); }

        public void ZOrder(MsoZOrderCmd ZOrderCmd) { foreach (var s in Items) s.ZOrder(ZOrderCmd); }

        public void Flip(MsoFlipCmd FlipCmd) { foreach (var s in Items) s.Flip(FlipCmd); }

        public void IncrementLeft(float Increment) { foreach (var s in Items) s.Left += Increment; }

        public void IncrementTop(float Increment) { foreach (var s in Items) s.Top += Increment; }

        /// <summary>Lines the shapes up on the edge or middle of the first one's reference (their own span; RelativeTo true: the sheet's top-left).</summary>
        public void Align(MsoAlignCmd AlignCmd, MsoTriState RelativeTo)
        {
            bool toSheet = RelativeTo == MsoTriState.msoTrue;
            float left = toSheet ? 0 : Items.Min(s => s.Left), top = toSheet ? 0 : Items.Min(s => s.Top);
            float right = Items.Max(s => s.Left + s.Width), bottom = Items.Max(s => s.Top + s.Height);
            foreach (var s in Items)
            {
                switch (AlignCmd)
                {
                    case MsoAlignCmd.msoAlignLefts: s.Left = left; break;
                    case MsoAlignCmd.msoAlignRights: s.Left = right - s.Width; break;
                    case MsoAlignCmd.msoAlignCenters: s.Left = (left + right) / 2 - s.Width / 2; break;
                    case MsoAlignCmd.msoAlignTops: s.Top = top; break;
                    case MsoAlignCmd.msoAlignBottoms: s.Top = bottom - s.Height; break;
                    case MsoAlignCmd.msoAlignMiddles: s.Top = (top + bottom) / 2 - s.Height / 2; break;
                }
            }
        }

        /// <summary>Spaces the shapes evenly between the outermost two.</summary>
        public void Distribute(MsoDistributeCmd DistributeCmd, MsoTriState RelativeTo)
        {
            bool horizontal = DistributeCmd == MsoDistributeCmd.msoDistributeHorizontally;
            var ordered = Items.OrderBy(s => horizontal ? s.Left : s.Top).ToList();
            if (ordered.Count < 3) return;
            float start = horizontal ? ordered[0].Left : ordered[0].Top;
            float end = horizontal ? ordered.Last().Left + ordered.Last().Width : ordered.Last().Top + ordered.Last().Height;
            float gap = (end - start - ordered.Sum(s => horizontal ? s.Width : s.Height)) / (ordered.Count - 1);
            float at = start;
            foreach (var s in ordered)
            {
                if (horizontal) { s.Left = at; at += s.Width + gap; } else { s.Top = at; at += s.Height + gap; }
            }
        }

        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    /// <summary>What Application.Selection is when shapes are selected: the selected drawing objects, with their ShapeRange.</summary>
    public partial class DrawingObjects : IEnumerable
    {
        internal DrawingObjects(ShapeRange shapeRange) { ShapeRange = shapeRange; }
        public ShapeRange ShapeRange { get; }
        public int Count => ShapeRange.Count;
        public string Name { get => ShapeRange.Name; set => ShapeRange.Name = value; }
        public dynamic Parent => ShapeRange.Sheet;
        public void Delete() => ShapeRange.Delete();
        public void Select(object Replace = null) => ShapeRange.Select(Replace);
        public IEnumerator GetEnumerator() => ShapeRange.GetEnumerator();
    }

    public partial class ColorFormat
    {
        public int RGB { get; set; }
        public int ObjectThemeColor { get; set; }
        public float TintAndShade { get; set; }
        public float Brightness { get; set; }
        public int SchemeColor { get; set; }
        public MsoColorType Type { get; set; } = MsoColorType.msoColorTypeRGB;
    }

    public partial class FillFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public ColorFormat ForeColor { get; } = new ColorFormat { RGB = 0xC47244 };
        public ColorFormat BackColor { get; } = new ColorFormat { RGB = 0xFFFFFF };
        public float Transparency { get; set; }
        public MsoFillType Type { get; set; } = MsoFillType.msoFillSolid;
        public void Solid() { Type = MsoFillType.msoFillSolid; Visible = MsoTriState.msoTrue; }
    }

    public partial class LineFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public ColorFormat ForeColor { get; } = new ColorFormat { RGB = 0x7A4A2F };
        public ColorFormat BackColor { get; } = new ColorFormat { RGB = 0xFFFFFF };
        public float Weight { get; set; } = 0.75f;
        public float Transparency { get; set; }
        public MsoLineDashStyle DashStyle { get; set; } = MsoLineDashStyle.msoLineSolid;
        public MsoLineStyle Style { get; set; } = MsoLineStyle.msoLineSingle;
        public MsoArrowheadStyle BeginArrowheadStyle { get; set; } = MsoArrowheadStyle.msoArrowheadNone;
        public MsoArrowheadStyle EndArrowheadStyle { get; set; } = MsoArrowheadStyle.msoArrowheadNone;
    }

    public partial class ShadowFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoFalse;
        public ColorFormat ForeColor { get; } = new ColorFormat();
        public float Transparency { get; set; }
    }

    public partial class ThreeDFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoFalse;
        public MsoBevelType BevelTopType { get; set; } = MsoBevelType.msoBevelNone;
        public MsoBevelType BevelBottomType { get; set; } = MsoBevelType.msoBevelNone;
        public float Depth { get; set; }
    }

    /// <summary>The shape's text frame (margins, alignment, autosize); its text is the same as TextFrame2's.</summary>
    public partial class TextFrame
    {
        readonly Shape _shape;
        internal TextFrame(Shape shape) { _shape = shape; }
        public float MarginLeft { get => _shape.TextFrame2.MarginLeft; set => _shape.TextFrame2.MarginLeft = value; }
        public float MarginRight { get => _shape.TextFrame2.MarginRight; set => _shape.TextFrame2.MarginRight = value; }
        public float MarginTop { get => _shape.TextFrame2.MarginTop; set => _shape.TextFrame2.MarginTop = value; }
        public float MarginBottom { get => _shape.TextFrame2.MarginBottom; set => _shape.TextFrame2.MarginBottom = value; }
        public bool AutoSize { get => _shape.TextFrame2.AutoSize != MsoAutoSize.msoAutoSizeNone; set => _shape.TextFrame2.AutoSize = value ? MsoAutoSize.msoAutoSizeShapeToFitText : MsoAutoSize.msoAutoSizeNone; }
        public XlHAlign HorizontalAlignment { get; set; } = XlHAlign.xlHAlignLeft;
        public XlVAlign VerticalAlignment { get; set; } = XlVAlign.xlVAlignTop;
        /// <summary>
        /// Start and Length are ignored in this stub, so the result always covers the whole text,
        /// whereas Excel returns just the characters in that span.
        /// </summary>
        public Characters Characters(object Start = null, object Length = null) => new Characters(_shape);
    }

    public partial class Characters
    {
        readonly Shape _shape;
        internal Characters(Shape shape) { _shape = shape; }
        public string Text { get => _shape.TextFrame2.TextRange.Text; set => _shape.TextFrame2.TextRange.Text = value; }
        public int Count => Text.Length;
    }

    public partial class ConnectorFormat
    {
        readonly Shape _connector;
        internal ConnectorFormat(Shape connector) { _connector = connector; }
        public MsoConnectorType Type { get; set; } = MsoConnectorType.msoConnectorStraight;
        public Shape BeginConnectedShape { get; private set; }
        public Shape EndConnectedShape { get; private set; }
        public int BeginConnectionSite { get; private set; }
        public int EndConnectionSite { get; private set; }
        public MsoTriState BeginConnected => BeginConnectedShape != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public MsoTriState EndConnected => EndConnectedShape != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public void BeginConnect(Shape ConnectedShape, int ConnectionSite) { BeginConnectedShape = ConnectedShape; BeginConnectionSite = ConnectionSite; Place(); }
        public void EndConnect(Shape ConnectedShape, int ConnectionSite) { EndConnectedShape = ConnectedShape; EndConnectionSite = ConnectionSite; Place(); }
        public void BeginDisconnect() => BeginConnectedShape = null;
        public void EndDisconnect() => EndConnectedShape = null;

        /// <summary>A connection site: the middle of a side, counter-clockwise from the top (1 top, 2 left, 3 bottom, 4 right).</summary>
        static (float X, float Y) Site(Shape shape, int site)
        {
            // Every shape gets these four sites in this stub, and any number other than 1 to 3
            // gives the right side, whereas in Excel the count and places of the sites depend on
            // the shape's type.
            switch (site)
            {
                case 1: return (shape.Left + shape.Width / 2, shape.Top);
                case 2: return (shape.Left, shape.Top + shape.Height / 2);
                case 3: return (shape.Left + shape.Width / 2, shape.Top + shape.Height);
                default: return (shape.Left + shape.Width, shape.Top + shape.Height / 2);
            }
        }

        /// <summary>Lays the connector from its begin to its end, each at the connected shape's site where it is connected; one that runs left or up is flipped.</summary>
        void Place()
        {
            var c = _connector;
            bool flipH = c.HorizontalFlip == MsoTriState.msoTrue, flipV = c.VerticalFlip == MsoTriState.msoTrue;
            (float X, float Y) begin = BeginConnectedShape != null ? Site(BeginConnectedShape, BeginConnectionSite) : (flipH ? c.Left + c.Width : c.Left, flipV ? c.Top + c.Height : c.Top);
            (float X, float Y) end = EndConnectedShape != null ? Site(EndConnectedShape, EndConnectionSite) : (flipH ? c.Left : c.Left + c.Width, flipV ? c.Top : c.Top + c.Height);
            c.Left = Math.Min(begin.X, end.X);
            c.Top = Math.Min(begin.Y, end.Y);
            c.Width = Math.Abs(end.X - begin.X);
            c.Height = Math.Abs(end.Y - begin.Y);
            c.HorizontalFlip = end.X < begin.X ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            c.VerticalFlip = end.Y < begin.Y ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        }
    }
}
