using System;
using System.Windows.Controls;
using PowerUser.ViewModels.TaskPane;
using PowerUser.Views.Interfaces;

namespace PowerUser.Views.TaskPane
{
    /// <summary>
    /// The tab explorer pane: the open workbooks and their sheets. The add-in hands over how its
    /// view model is made.
    /// </summary>
    public partial class TaskPaneTabExplorerView : UserControl, ITaskPane
    {
        private readonly Func<TaskPaneTabExplorerViewModel> _createViewModel;

        public TaskPaneTabExplorerView(Func<TaskPaneTabExplorerViewModel> createViewModel)
        {
            _createViewModel = createViewModel;
            InitializeComponent();
        }

        public void Initialize()
        {
            var viewModel = _createViewModel();
            viewModel.Initialize();
            DataContext = viewModel;
        }
    }
}
