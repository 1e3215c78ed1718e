// Stand-in for Microsoft.Office.Interop.Excel: workbooks held in memory with their sheets, defined names,
// slicer caches and windows (each window keeps the selection and active cell of each sheet).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public partial class Workbooks : IEnumerable
    {
        internal readonly List<Workbook> Items = new List<Workbook>();
        readonly Application _application;
        int _created;
        internal Workbooks(Application application) { _application = application; }

        public int Count => Items.Count;
        public Application Application => _application;

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public Workbook this[object Index] => Index is string name
            ? Items.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase)) ?? throw new COMException("Subscript out of range")
            : Items[Convert.ToInt32(Index) - 1];

        public Workbook Item(object Index) => this[Index];

        /// <summary>A new workbook "BookN" with one sheet, which becomes the active workbook.</summary>
        public Workbook Add(object Template = null)
        {
            // The Template argument is ignored, unlike Excel, which uses it to base the new
            // workbook on a template file or on a sheet type.
            var workbook = new Workbook(_application, "Book" + ++_created, string.Empty);
            workbook.Worksheets.Add();
            Items.Add(workbook);
            workbook.Activate();
            return workbook;
        }

        /// <summary>Opens a file as a workbook named after it, with one empty sheet: the stand-in reads no file contents.</summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null, object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            if (!File.Exists(Filename))
            {
                throw new COMException("Sorry, we couldn't find " + Filename + ".");
            }
            var workbook = new Workbook(_application, Path.GetFileName(Filename), Path.GetDirectoryName(Path.GetFullPath(Filename)));
            workbook.Worksheets.Add();
            Items.Add(workbook);
            workbook.Activate();
            return workbook;
        }

        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    public partial class _Workbook
    {
        internal _Workbook(Application application, string name, string path)
        {
            Application = application;
            Name = name;
            Path = path;
            Sheets = new Sheets(this, null);
            Worksheets = new Sheets(this, typeof(Worksheet));
            Charts = new Sheets(this, typeof(Chart));
            Names = new Names(this);
            SlicerCaches = new SlicerCaches(this);
            Windows = new Windows();
            Windows.Items.Add(new Window(application, (Workbook)this));
        }

        public Application Application { get; }
        public dynamic Parent => Application;
        public string Name { get; private set; }
        public string Path { get; private set; }
        public string FullName => string.IsNullOrEmpty(Path) ? Name : System.IO.Path.Combine(Path, Name);
        public string Password { get; set; }
        public bool Saved { get; set; } = true;
        /// <summary>
        /// This stub always reports false, and Open ignores its ReadOnly argument; Excel reports
        /// true for a workbook opened read-only.
        /// </summary>
        public bool ReadOnly => false;
        public Sheets Sheets { get; }
        public Sheets Worksheets { get; }
        public Sheets Charts { get; }
        public Names Names { get; }
        public SlicerCaches SlicerCaches { get; }
        public Windows Windows { get; }
        public Microsoft.Office.Core.OfficeTheme Theme { get; } = new Microsoft.Office.Core.OfficeTheme();
        public dynamic ActiveSheet { get; internal set; }
        public Chart ActiveChart => ActiveSheet as Chart ?? Application.SelectedChart((Workbook)this);

        public void Activate()
        {
            if (Application.ActiveWorkbookValue == this) return;
            Application.ActiveWorkbookValue = (Workbook)this;
            Application.OnWorkbookActivate((Workbook)this);
        }

        /// <summary>
        /// This stub writes nothing and only marks the workbook saved, unlike Excel, which writes
        /// the workbook to its file.
        /// </summary>
        public void Save() => Saved = true;

        /// <summary>Takes the new name and folder and writes the workbook there in the stand-in's plain form: a "[Sheet]" line per worksheet, then its used rows as comma-separated formulas or values.</summary>
        public void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null, object AccessMode = null, object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            // FileFormat, Password and the other options are ignored here; Excel applies them when
            // saving.
            string file = (string)Filename;
            Name = System.IO.Path.GetFileName(file);
            Path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
            var lines = new List<string>();
            foreach (Worksheet sheet in Worksheets)
            {
                lines.Add("[" + sheet.Name + "]");
                var used = sheet.UsedRange.First;
                for (int r = 1; r <= used.R2; r++)
                {
                    lines.Add(string.Join(",", Enumerable.Range(1, used.C2).Select(c => (string)sheet.Cells.Item(r, c).Formula)));
                }
            }
            File.WriteAllLines(FullName, lines);
            Saved = true;
        }

        /// <summary>
        /// SaveChanges and Filename are ignored, so nothing is saved on close, unlike Excel, which
        /// saves first when SaveChanges is true.
        /// </summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            Application.Workbooks.Items.Remove((Workbook)this);
            if (Application.ActiveWorkbookValue == this)
            {
                Application.ActiveWorkbookValue = Application.Workbooks.Items.LastOrDefault();
            }
        }
    }

    public partial class Workbook : _Workbook
    {
        internal Workbook(Application application, string name, string path) : base(application, name, path) { }
    }

    /// <summary>Sheets of a workbook in tab order; Worksheets and Charts are the same list seen through a type.</summary>
    public partial class Sheets : IEnumerable
    {
        internal static readonly List<object> NoSheets = new List<object>();
        readonly Workbook _workbook;
        readonly Type _kind;
        internal Sheets(_Workbook workbook, Type kind) { _workbook = (Workbook)workbook; _kind = kind; }

        List<object> All => _workbook.SheetList;
        IEnumerable<object> Visible => _kind == null ? All : All.Where(_kind.IsInstanceOfType);

        public int Count => Visible.Count();
        public Application Application => _workbook.Application;
        public dynamic Parent => _workbook;

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public dynamic this[object Index] => Item(Index);

        public dynamic Item(object Index)
        {
            if (Index is string name)
            {
                return Find(name) ?? throw new COMException("Subscript out of range");
            }
            int i = Convert.ToInt32(Index);
            var list = Visible.ToList();
            return i >= 1 && i <= list.Count ? list[i - 1] : throw new COMException("Subscript out of range");
        }

        internal object Find(string name) => Visible.FirstOrDefault(s => string.Equals(((dynamic)s).Name, name, StringComparison.OrdinalIgnoreCase));

        internal int IndexOf(object sheet) => All.IndexOf(sheet) + 1;

        internal void Remove(object sheet)
        {
            All.Remove(sheet);
            if (_workbook.ActiveSheet == sheet) _workbook.ActiveSheet = All.FirstOrDefault();
        }

        /// <summary>Adds a worksheet (or chart sheet) named SheetN before Before, after After, or before the active sheet, and activates it.</summary>
        public dynamic Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            bool chart = _kind == typeof(Chart) || (!A1.IsMissing(Type) && Convert.ToInt32(Type) == (int)XlSheetType.xlChart);
            object added = null;
            for (int n = 0; n < (A1.IsMissing(Count) ? 1 : Convert.ToInt32(Count)); n++)
            {
                string name;
                int number = All.Count + 1;
                do { name = (chart ? "Chart" : "Sheet") + number++; } while (_workbook.Sheets.Find(name) != null);
                added = chart ? (object)new Chart(_workbook, name) : new Worksheet(_workbook, name);
                int at = !A1.IsMissing(Before) ? All.IndexOf(Before) : !A1.IsMissing(After) ? All.IndexOf(After) + 1 : _workbook.ActiveSheet == null ? All.Count : All.IndexOf(_workbook.ActiveSheet);
                All.Insert(Math.Max(0, Math.Min(at, All.Count)), added);
                _workbook.ActiveSheet = added;
            }
            return added;
        }

        /// <summary>
        /// This stub has an empty body, unlike Excel, which selects the sheets.
        /// </summary>
        public void Select(object Replace = null) { }

        public IEnumerator GetEnumerator() => Visible.ToList().GetEnumerator();
    }

    public partial class _Workbook
    {
        internal readonly List<object> SheetList = new List<object>();
    }

    public partial class Names : IEnumerable
    {
        readonly Workbook _workbook;
        readonly List<Name> _items = new List<Name>();
        internal Names(_Workbook workbook) { _workbook = (Workbook)workbook; }

        public int Count => _items.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Name this[object Index] => Item(Index);

        /// <summary>
        /// IndexLocal and RefersTo are ignored here; Excel can also look a name up by those
        /// arguments.
        /// </summary>
        public Name Item(object Index = null, object IndexLocal = null, object RefersTo = null)
        {
            if (Index is string name) return Find(name) ?? throw new COMException("Exception from HRESULT: 0x800A03EC");
            return _items[Convert.ToInt32(Index) - 1];
        }

        internal Name Find(string name) => _items.FirstOrDefault(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Defines (or redefines) a name; RefersTo is a Range or a "=Sheet!$A$1" text.</summary>
        public Name Add(object Name = null, object RefersTo = null, object Visible = null, object MacroType = null, object ShortcutKey = null, object Category = null, object NameLocal = null, object RefersToLocal = null, object CategoryLocal = null, object RefersToR1C1 = null, object RefersToR1C1Local = null)
        {
            string refersTo = RefersTo is Range range ? "=" + A1.QuoteSheet(range.Sheet.Name) + "!" + range.get_Address() : Convert.ToString(A1.IsMissing(RefersTo) ? RefersToLocal : RefersTo);
            var existing = Find((string)Name);
            if (existing != null) _items.Remove(existing);
            var name = new DefinedName(_workbook, (string)Name, refersTo) { Visible = A1.IsMissing(Visible) || Convert.ToBoolean(Visible) };
            _items.Add(name);
            return name;
        }

        internal void Remove(Name name) => _items.Remove(name);

        public IEnumerator GetEnumerator() => _items.ToList().GetEnumerator();
    }

    public partial interface Name
    {
        string Name { get; set; }
        string NameLocal { get; }
        string RefersTo { get; set; }
        string RefersToLocal { get; }
        string Value { get; }
        bool Visible { get; set; }
        dynamic Parent { get; }
        Range RefersToRange { get; }
        void Delete();
    }

    /// <summary>A defined name of a workbook (Excel's Name object).</summary>
    public partial class DefinedName : Name
    {
        readonly Workbook _workbook;
        internal DefinedName(Workbook workbook, string name, string refersTo) { _workbook = workbook; Name = name; RefersTo = refersTo; }

        public string Name { get; set; }
        public string NameLocal => Name;
        public string RefersTo { get; set; }
        public string RefersToLocal => RefersTo;
        public string Value => RefersTo;
        public bool Visible { get; set; } = true;
        public dynamic Parent => _workbook;

        /// <summary>The range the name stands for; like Excel, it throws when the name refers to no range.</summary>
        public Range RefersToRange
        {
            get
            {
                var sheet = _workbook.Worksheets.Cast<Worksheet>().FirstOrDefault() ?? throw new COMException("Exception from HRESULT: 0x800A03EC");
                string text = (RefersTo ?? string.Empty).TrimStart('=');
                string sheetName;
                string rest = A1.SplitSheet(text, out sheetName);
                Area area;
                if (sheetName == null || !A1.TryParseArea(rest, out area)) throw new COMException("Exception from HRESULT: 0x800A03EC");
                return sheet.ResolveRange(text);
            }
        }

        public void Delete() => _workbook.Names.Remove(this);
    }

    public partial class SlicerCaches : IEnumerable
    {
        readonly Workbook _workbook;
        readonly List<SlicerCache> _items = new List<SlicerCache>();
        internal SlicerCaches(_Workbook workbook) { _workbook = (Workbook)workbook; }

        public int Count => _items.Count;

        /// <summary>By name or position; like Excel, an unknown name throws.</summary>
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public SlicerCache this[object Index] => Index is string name
            ? _items.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) ?? throw new COMException("Exception from HRESULT: 0x800A03EC")
            : _items[Convert.ToInt32(Index) - 1];

        public SlicerCache Item(object Index) => this[Index];

        /// <summary>A slicer over one field of Source (a range whose first row holds the headers): one item per distinct value, all selected.</summary>
        public SlicerCache Add2(object Source, object SourceField, object Name = null, object SlicerCacheType = null)
        {
            // This stub takes a Range as Source, whereas Excel expects a pivot table, pivot cache,
            // table or connection. It also ignores SlicerCacheType.
            var source = (Range)Source;
            string field = Convert.ToString(SourceField);
            Range column = null;
            foreach (Range header in source.Rows[1].Cells)
            {
                if (Convert.ToString(header.Value) == field) column = header;
            }
            if (column == null) throw new COMException("Exception from HRESULT: 0x800A03EC");
            var items = new List<SlicerItem>();
            for (int r = 1; r < source.Rows.Count; r++)
            {
                object value = column.get_Offset(r, 0).Value;
                string text = value == null ? "(blank)" : Convert.ToString(value);
                if (!items.Any(i => i.Name == text)) items.Add(new SlicerItem { Name = text, Value = text, Selected = true });
            }
            var cache = new SlicerCache { Name = A1.IsMissing(Name) ? "Slicer_" + field.Replace(' ', '_') : (string)Name, SourceName = field, SlicerItems = new SlicerItems(items) };
            _items.Add(cache);
            return cache;
        }

        public IEnumerator GetEnumerator() => _items.ToList().GetEnumerator();
    }

    public partial class SlicerCache
    {
        public string Name { get; set; }
        public string SourceName { get; internal set; }
        public SlicerItems SlicerItems { get; internal set; }
        public SlicerItems VisibleSlicerItems => new SlicerItems(SlicerItems.Items.Where(i => i.Selected).ToList());
        public bool FilterCleared => SlicerItems.Items.All(i => i.Selected);
        public void ClearManualFilter() { foreach (var item in SlicerItems.Items) item.Selected = true; }
    }

    public partial class SlicerItems : IEnumerable
    {
        internal readonly List<SlicerItem> Items;
        internal SlicerItems(List<SlicerItem> items) { Items = items; }
        public int Count => Items.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public SlicerItem this[object Index] => Index is string name ? Items.First(i => i.Name == name) : Items[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    public partial class SlicerItem
    {
        public string Name { get; internal set; }
        public string Caption => Name;
        public string Value { get; internal set; }
        public bool Selected { get; set; }
        /// <summary>
        /// This stub always reports true, unlike Excel, which gives false for items with no data
        /// under the other filters.
        /// </summary>
        public bool HasData => true;
    }

    public partial class Windows : IEnumerable
    {
        internal readonly List<Window> Items = new List<Window>();
        public int Count => Items.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Window this[object Index] => Items[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    /// <summary>A workbook window: what is selected and active on each sheet, scroll position, zoom and gridlines.</summary>
    public partial class Window
    {
        static int _nextHwnd = 0x10000;
        readonly Application _application;
        internal readonly Dictionary<object, object> Selections = new Dictionary<object, object>();
        internal readonly Dictionary<object, Range> ActiveCells = new Dictionary<object, Range>();
        internal Window(Application application, Workbook workbook) { _application = application; Workbook = workbook; Hwnd = _nextHwnd++; }

        internal Workbook Workbook { get; }
        public Application Application => _application;
        public dynamic Parent => Workbook;
        public string Caption => Workbook.Name;
        public int Hwnd { get; }
        public dynamic Zoom { get; set; } = 100d;
        public bool DisplayGridlines { get; set; } = true;
        public bool DisplayHeadings { get; set; } = true;
        public bool FreezePanes { get; set; }
        public int ScrollRow { get; set; } = 1;
        public int ScrollColumn { get; set; } = 1;
        public bool Visible { get; set; } = true;
        public XlWindowState WindowState { get; set; } = XlWindowState.xlMaximized;
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; } = 800;
        public double Height { get; set; } = 600;
        /// <summary>
        /// This stub returns the full window size, unlike Excel, which gives the space inside the
        /// window.
        /// </summary>
        public double UsableWidth => Width;
        public double UsableHeight => Height;
        public dynamic ActiveSheet => Workbook.ActiveSheet;
        /// <summary>
        /// This stub returns every sheet of the workbook, unlike Excel, which returns only the
        /// selected sheets.
        /// </summary>
        public Sheets SelectedSheets => Workbook.Sheets;

        internal object SelectionOf(object sheet)
        {
            object selection;
            if (!Selections.TryGetValue(sheet, out selection) && sheet is _Worksheet worksheet)
            {
                selection = new Range(worksheet, new Area(1, 1, 1, 1));
                Selections[sheet] = selection;
            }
            return selection;
        }

        public dynamic Selection => SelectionOf(Workbook.ActiveSheet);
        public Range ActiveCell => Workbook.ActiveSheet is _Worksheet sheet ? _application.ActiveCellOf(sheet) : null;
        public Range RangeSelection => Selection as Range ?? ActiveCell;

        /// <summary>The visible cells from the scroll position, as many as fit in the window at the current zoom.</summary>
        public Range VisibleRange
        {
            get
            {
                var sheet = (_Worksheet)Workbook.ActiveSheet;
                double scale = Convert.ToDouble(Zoom) / 100;
                int r = ScrollRow, c = ScrollColumn;
                double h = sheet.RowHeight(r) * scale, w = sheet.ColumnWidthPoints(c) * scale;
                while (h < Height && r < A1.MaxRows) h += sheet.RowHeight(++r) * scale;
                while (w < Width && c < A1.MaxColumns) w += sheet.ColumnWidthPoints(++c) * scale;
                return new Range(sheet, new Area(ScrollRow, ScrollColumn, r, c));
            }
        }

        /// <summary>Screen pixels (96 per inch) of a point on the sheet, from the window's position, scroll and zoom.</summary>
        public int PointsToScreenPixelsX(int Points)
        {
            var sheet = Workbook.ActiveSheet as _Worksheet;
            double scroll = sheet?.LeftOf(ScrollColumn) ?? 0;
            return (int)Math.Round((Left + (Points - scroll) * Convert.ToDouble(Zoom) / 100) * 96 / 72);
        }

        public int PointsToScreenPixelsY(int Points)
        {
            var sheet = Workbook.ActiveSheet as _Worksheet;
            double scroll = sheet?.TopOf(ScrollRow) ?? 0;
            return (int)Math.Round((Top + (Points - scroll) * Convert.ToDouble(Zoom) / 100) * 96 / 72);
        }

        public void Activate() => Workbook.Activate();
    }
}
