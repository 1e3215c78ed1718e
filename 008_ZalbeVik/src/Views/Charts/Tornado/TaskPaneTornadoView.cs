/*
 * Backs the Tornado task pane: Initialize, called after construction, prepares a fresh view model,
 * binds it, then reveals the grid.
 */
using System.Windows.Controls;
using PowerUser.Views.Interfaces;
using ZalbeVik.ViewModels.Charts.Tornado;

namespace ZalbeVik.Views.Charts.Tornado
{
    public partial class TaskPaneTornadoView : UserControl, ITaskPane
    {
        public TaskPaneTornadoView()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            var viewModel = new TaskPaneTornadoViewModel();
            viewModel.Initialize();
            this.DataContext = viewModel;
            // Each Initialize call replaces the DataContext with a new view model, and the grid is
            // shown only once that binding is done.
            TornadoGrid.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
