/*
 * Backs the Sankey task pane: Initialize, called after construction, prepares a fresh view model,
 * binds it, then reveals the grid.
 */
using System.Windows.Controls;
using PowerUser.Views.Interfaces;
using ZalbeVik.ViewModels.Charts.Sankey;

namespace ZalbeVik.Views.Charts.Sankey
{
    public partial class TaskPaneSankeyView : UserControl, ITaskPane
    {
        public TaskPaneSankeyView()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            var viewModel = new TaskPaneSankeyViewModel();
            viewModel.Initialize();
            // Binding happens only after the view model has initialized, so bindings first
            // evaluate against its prepared state.
            this.DataContext = viewModel;

            SankeyGrid.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
