using System.Windows.Controls;
using PowerUser.Views.Interfaces;
using ZalbeVik.ViewModels.Library.Templates;

namespace ZalbeVik.Views.Library
{
    /// <summary>
    /// The library pane: the Excel templates.
    /// </summary>
    public partial class TaskPaneLibraryView : UserControl, ITaskPane
    {
        public TaskPaneLibraryView()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            var viewModel = new InsertExcelTemplatesViewModel();
            viewModel.Initialize();
            DataContext = viewModel;
        }
    }
}
