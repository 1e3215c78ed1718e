// Stand-in for Microsoft.Office.Interop.Excel: the Excel application held in memory. `new Application()` starts
// an Excel with no workbook; it keeps the workbooks, the active objects, the selection, a clipboard of copied
// cells or pictures, the registered add-ins and the key assignments. It evaluates no formulas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public partial class _Application
    {
        public _Application()
        {
            Workbooks = new Workbooks((Application)this);
            AddIns = new AddIns();
            WorksheetFunction = new WorksheetFunction();
            CommandBars = new Microsoft.Office.Core.CommandBars();
            Range = new RangeIndexer((a, b) => ((_Worksheet)ActiveSheet).get_Range(a, b));
        }

        internal Workbook ActiveWorkbookValue;
        internal object Clipboard;
        internal Range LastFind;

        public Application Application => (Application)this;
        public dynamic Parent => this;
        public string Name => "Microsoft Excel";
        public string Version { get; set; } = "16.0";
        public int Build { get; set; } = 17328;
        public string ProductCode { get; set; } = "{90160000-000F-0000-1000-0000000FF1CE}";
        public string OperatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// The window handle is a fixed number that names no real window, unlike Excel's, which is
        /// the handle of its main window.
        /// </summary>
        public int Hwnd { get; set; } = 0x1000;
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; } = true;
        public bool EnableEvents { get; set; } = true;
        public bool DisplayAlerts { get; set; } = true;
        public bool Interactive { get; set; } = true;
        public bool EditDirectlyInCell { get; set; } = true;
        public bool UseSystemSeparators { get; set; } = true;
        public string ThousandsSeparator { get; set; } = ",";
        public string DecimalSeparator { get; set; } = ".";
        public XlReferenceStyle ReferenceStyle { get; set; } = XlReferenceStyle.xlA1;
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public dynamic CutCopyMode { get; set; } = false;
        public dynamic StatusBar { get; set; } = false;
        public dynamic Cursor { get; set; }
        public XlWindowState WindowState { get; set; } = XlWindowState.xlNormal;
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; } = 1024;
        public double Height { get; set; } = 768;
        public string UserName { get; set; } = Environment.UserName;
        public string StartupPath => AppDomain.CurrentDomain.BaseDirectory;
        public string DefaultFilePath { get; set; } = Environment.CurrentDirectory;

        public Workbooks Workbooks { get; }
        public AddIns AddIns { get; }
        public WorksheetFunction WorksheetFunction { get; }
        public Microsoft.Office.Core.CommandBars CommandBars { get; }
        public RangeIndexer Range { get; }

        public Workbook ActiveWorkbook => ActiveWorkbookValue;
        /// <summary>
        /// ThisWorkbook here is simply the active workbook; in Excel it is the workbook whose code
        /// is running, such as the add-in's own workbook, even while another workbook is active.
        /// </summary>
        public Workbook ThisWorkbook => ActiveWorkbookValue;
        public dynamic ActiveSheet => ActiveWorkbookValue?.ActiveSheet;
        public Window ActiveWindow => ActiveWorkbookValue?.Windows.Items.FirstOrDefault();
        public Windows Windows
        {
            get
            {
                var windows = new Windows();
                foreach (Workbook workbook in Workbooks) windows.Items.AddRange(workbook.Windows.Items);
                return windows;
            }
        }
        public Chart ActiveChart => ActiveWorkbookValue?.ActiveChart;
        public Sheets Sheets => ActiveWorkbookValue?.Sheets;
        public Sheets Worksheets => ActiveWorkbookValue?.Worksheets;
        public Names Names => ActiveWorkbookValue?.Names;
        public Range Cells => ((_Worksheet)ActiveSheet).Cells;
        public Range Rows => ((_Worksheet)ActiveSheet).Rows;
        public Range Columns => ((_Worksheet)ActiveSheet).Columns;

        /// <summary>The selection of the active sheet: a Range, or the selected shapes (a DrawingObjects with its ShapeRange).</summary>
        public dynamic Selection => ActiveWindow?.SelectionOf(ActiveSheet);
        /// <summary>The cell whose formula is being calculated; set by whatever calculates it, as Excel does for a worksheet function.</summary>
        public dynamic Caller { get; set; }
        public Range ActiveCell => ActiveSheet is _Worksheet sheet ? ActiveCellOf(sheet) : null;

        internal Window ActiveWindowFor(object sheet) => ((dynamic)sheet).Workbook.Windows.Items[0];

        internal Range ActiveCellOf(_Worksheet sheet)
        {
            var window = ActiveWindowFor(sheet);
            Range active;
            if (window.ActiveCells.TryGetValue(sheet, out active)) return active;
            var selection = window.SelectionOf(sheet) as Range;
            return selection == null ? new Range(sheet, new Area(1, 1, 1, 1)) : (Range)selection.Item(1, null);
        }

        /// <summary>Makes the object the selection of its sheet: a Range (whose first cell becomes active) or selected shapes.</summary>
        internal void SetSelection(object selection)
        {
            object sheet = selection is Range range ? range.Sheet : selection is DrawingObjects shapes ? shapes.ShapeRange.Sheet : null;
            if (sheet == null) return;
            var window = ActiveWindowFor(sheet);
            window.Selections[sheet] = selection;
            if (selection is Range selected)
            {
                window.ActiveCells[sheet] = (Range)selected.Item(1, null);
                if (EnableEvents) SheetSelectionChange?.Invoke(sheet, selected);
            }
        }

        /// <summary>Excel's application events (AppEvents), raised while EnableEvents is on.</summary>
        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        public event AppEvents_SheetChangeEventHandler SheetChange;
        public event AppEvents_SheetActivateEventHandler SheetActivate;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;

        internal void OnSheetChange(object sheet, Range target)
        {
            if (EnableEvents) SheetChange?.Invoke(sheet, target);
        }

        internal void OnSheetActivate(object sheet)
        {
            if (EnableEvents) SheetActivate?.Invoke(sheet);
        }

        internal void OnWorkbookActivate(Workbook workbook)
        {
            if (EnableEvents) WorkbookActivate?.Invoke(workbook);
        }

        internal Chart SelectedChart(Workbook workbook)
        {
            var selection = workbook.ActiveSheet is _Worksheet sheet ? workbook.Windows.Items[0].SelectionOf(sheet) as DrawingObjects : null;
            return selection?.ShapeRange.Items.Count == 1 ? selection.ShapeRange.Items[0].ChartValue : null;
        }

        /// <summary>
        /// This Calculate does nothing and evaluates no formula, unlike Excel's, which recalculates
        /// every open workbook.
        /// </summary>
        public void Calculate() { }

        public void Quit()
        {
            // Each workbook is closed unsaved whatever DisplayAlerts says, and the process keeps
            // running; Excel's Quit would ask about unsaved changes while alerts are on and then
            // end Excel.
            foreach (Workbook workbook in Workbooks) workbook.Close(false);
        }

        /// <summary>Key assignments that OnKey has made: procedure name by key ("" switches the key off).</summary>
        public Dictionary<string, string> KeyAssignments { get; } = new Dictionary<string, string>();

        public void OnKey(string Key, object Procedure = null)
        {
            if (A1.IsMissing(Procedure)) KeyAssignments.Remove(Key);
            else KeyAssignments[Key] = (string)Procedure;
        }

        /// <summary>Rewrites a formula's references between A1 and R1C1 styles and, with ToAbsolute, to an XlReferenceType (relative to RelativeTo, or A1).</summary>
        public dynamic ConvertFormula(object Formula, XlReferenceStyle FromReferenceStyle, object ToReferenceStyle = null, object ToAbsolute = null, object RelativeTo = null)
        {
            var to = A1.IsMissing(ToReferenceStyle) ? FromReferenceStyle : (XlReferenceStyle)Convert.ToInt32(ToReferenceStyle);
            var relativeTo = RelativeTo as Range;
            return A1.ConvertFormula((string)Formula, FromReferenceStyle, to, ToAbsolute, relativeTo?.Row ?? 1, relativeTo?.Column ?? 1);
        }

        public Range Union(Range Arg1, Range Arg2, params object[] Args)
        {
            var areas = new List<Area>(Arg1.Boxes);
            areas.AddRange(Arg2.Boxes);
            foreach (var more in Args.OfType<Range>()) areas.AddRange(more.Boxes);
            // The result takes Arg1's sheet and checks no other range's sheet; Excel raises an
            // error when the ranges lie on different sheets.
            return new Range(Arg1.Sheet, areas);
        }

        public Range Intersect(Range Arg1, Range Arg2, params object[] Args)
        {
            var areas = Arg1.Boxes.SelectMany(a => Arg2.Boxes.Where(a.Intersects).Select(a.Intersect)).ToList();
            foreach (var more in Args.OfType<Range>()) areas = areas.SelectMany(a => more.Boxes.Where(a.Intersects).Select(a.Intersect)).ToList();
            // Ranges on different sheets give null here, and only Arg1 and Arg2 are compared;
            // Excel raises an error for ranges on different sheets.
            return areas.Count == 0 || Arg1.Sheet != Arg2.Sheet ? null : new Range(Arg1.Sheet, areas);
        }

        /// <summary>
        /// Only a reference or name on the active sheet is resolved; Excel's Evaluate also computes
        /// formulas and expressions, such as "=SUM(A1:A3)" or "2*3".
        /// </summary>
        public dynamic Evaluate(object Name) => ((_Worksheet)ActiveSheet).ResolveRange(Name);

        public void Goto(object Reference = null, object Scroll = null)
        {
            var range = Reference as Range ?? ((_Worksheet)ActiveSheet).ResolveRange(Reference);
            range.Select();
            if (!A1.IsMissing(Scroll) && Convert.ToBoolean(Scroll)) range.Show();
        }

        /// <summary>Answers for InputBox, taken in turn; the stand-in shows no prompt (an empty queue answers false, as Cancel does).</summary>
        public Queue<object> InputBoxAnswers { get; } = new Queue<object>();

        public dynamic InputBox(string Prompt, object Title = null, object Default = null, object Left = null, object Top = null, object HelpFile = null, object HelpContextID = null, object Type = null)
        {
            if (InputBoxAnswers.Count == 0) return false;
            object answer = InputBoxAnswers.Dequeue();
            return !A1.IsMissing(Type) && Convert.ToInt32(Type) == 8 && answer is string address ? ((_Worksheet)ActiveSheet).ResolveRange(address) : answer;
        }
    }

    public partial class Application : _Application
    {
    }

    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
    public delegate void AppEvents_SheetChangeEventHandler(object Sh, Range Target);
    public delegate void AppEvents_SheetActivateEventHandler(object Sh);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);

    internal sealed class ClipboardPicture
    {
        public float Width, Height;
        public object Source;
    }

    public partial class AddIns : IEnumerable
    {
        readonly List<AddIn> _items = new List<AddIn>();

        public int Count => _items.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public AddIn this[object Index] => Index is string name ? _items.First(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)) : _items[Convert.ToInt32(Index) - 1];
        public AddIn Item(object Index) => this[Index];

        /// <summary>Registers an add-in file (not installed until Installed is set), as the Add-ins dialog's Browse does.</summary>
        public AddIn Add(string Filename, object CopyFile = null)
        {
            if (!System.IO.File.Exists(Filename))
            {
                throw new COMException("Add method of AddIns class failed");
            }
            var existing = _items.FirstOrDefault(a => string.Equals(a.FullName, System.IO.Path.GetFullPath(Filename), StringComparison.OrdinalIgnoreCase));
            if (existing != null) return existing;
            var addIn = new AddIn { FullName = System.IO.Path.GetFullPath(Filename) };
            _items.Add(addIn);
            return addIn;
        }

        public IEnumerator GetEnumerator() => _items.ToList().GetEnumerator();
    }

    public partial class AddIn
    {
        public string FullName { get; internal set; }
        public string Name => System.IO.Path.GetFileName(FullName);
        public string Path => System.IO.Path.GetDirectoryName(FullName);
        public bool Installed { get; set; }
        public bool IsOpen => Installed;
    }
}
