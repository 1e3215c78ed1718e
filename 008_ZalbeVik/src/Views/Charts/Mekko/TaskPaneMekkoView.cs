/*
 * Backs the Mekko task pane: Initialize, called after construction, binds a fresh view model and
 * reveals the grid.
 */
using System.Windows.Controls;
using PowerUser.Views.Interfaces;
using ZalbeVik.ViewModels.Charts.Mekko;

namespace ZalbeVik.Views.Charts.Mekko
{
    public partial class TaskPaneMekkoView : UserControl, ITaskPane
    {
        public TaskPaneMekkoView()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            var viewModel = new TaskPaneMekkoViewModel();
            // Here DataContext is set before the view model initializes, unlike the Sankey,
            // Tornado and Waterfall panes.
            this.DataContext = viewModel; viewModel.Initialize();

            MekkoGrid.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
