using System.Windows.Controls;
using PowerUser.Model.Enums;
using PowerUser.Views.Interfaces;
using ZalbeVik.ViewModels.Library;
using ZalbeVik.ViewModels.Library.Templates;

namespace ZalbeVik.Views.Library
{
    /// <summary>
    /// The library pane, on the library its ribbon button chose: the Excel templates, or the items
    /// of the icons, pictures, charts or maps extensions.
    /// </summary>
    public partial class TaskPaneLibraryView : UserControl, ITaskPane
    {
        public TaskPaneLibraryView()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            var library = PuExcelInserter.Instance.StartupLibrary;
            if (library == LibraryType.ExcelTemplates)
            {
                var viewModel = new InsertExcelTemplatesViewModel();
                viewModel.Initialize();
                DataContext = viewModel;
            }
            else
            {
                var viewModel = new InsertLibraryItemsViewModel();
                viewModel.Initialize(library);
                DataContext = viewModel;
            }
        }
    }
}
