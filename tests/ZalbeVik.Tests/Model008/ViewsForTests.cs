// Test-only: the WPF dialogs, task panes and view models that 008's model names, declared empty so that
// the model compiles into the tests until ZalbeVik.Views builds (#19). No test opens them.
namespace ZalbeVik.Views
{
    class ExcelFindView : System.Windows.Window { }
    class ShortCutExcelView : System.Windows.Window { }
    class ConcatenateView : System.Windows.Window { }
    class MergedCellsManagerView : System.Windows.Window { }
    class ChangeAbsoluteRelativeView : System.Windows.Window { }
    class DeleteEmptyCellsView : System.Windows.Window { }
}
namespace ZalbeVik.Views.Move { class TransposeView : System.Windows.Window { } }
namespace ZalbeVik.Views.Text
{
    class CharacterAddView : System.Windows.Window { }
    class CharacterRemoveView : System.Windows.Window { }
}
namespace ZalbeVik.Views.Files { class WorkbookRenamerView : System.Windows.Window { } }
namespace ZalbeVik.Views.Contextual
{
    class BaseWindowContextualExcel : System.Windows.Window { public void PostInitialize() { } }
    class CellCalendarContextualExcelView : BaseWindowContextualExcel { public CellCalendarContextualExcelView(Microsoft.Office.Interop.Excel.Range range, bool fromContextMenu) { } }
}
namespace ZalbeVik.Views.Charts.Mekko { class TaskPaneMekkoView : System.Windows.Controls.UserControl { } }
namespace ZalbeVik.Views.Charts.Sankey { class TaskPaneSankeyView : System.Windows.Controls.UserControl { } }
namespace ZalbeVik.Views.Charts.Waterfall { class TaskPaneWaterfallView : System.Windows.Controls.UserControl { } }
namespace ZalbeVik.Views.Charts.Tornado { class TaskPaneTornadoView : System.Windows.Controls.UserControl { } }
namespace ZalbeVik.ViewModels
{
    class ExcelPasswordViewModel { }
}
namespace ZalbeVik.ViewModels.Library
{
    class PuExcelInserter { public static PuExcelInserter Instance { get; } = new PuExcelInserter(); public void SetStartupLibrary(PowerUser.Model.Enums.LibraryType libraryType) { } }
}
namespace PowerUser.ViewModels.TaskPane { class TaskPaneTabExplorerViewModel { public static string TaskPaneTitle = ""; } }
