/*
 * Backs the Waterfall task pane: Initialize, called after construction, prepares a fresh view
 * model, binds it, then reveals the grid.
 */
using System.Windows.Controls;
using PowerUser.Views.Interfaces;
using ZalbeVik.ViewModels.Charts.Waterfall;

namespace ZalbeVik.Views.Charts.Waterfall
{
    public partial class TaskPaneWaterfallView : UserControl, ITaskPane
    {
        public TaskPaneWaterfallView()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            var viewModel = new TaskPaneWaterfallViewModel();
            viewModel.Initialize();
            this.DataContext = viewModel;

            // The grid is made visible only after its view model has been initialized and bound as
            // DataContext.
            WaterfallGrid.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
