/*
 * Hosts the data map pane; its view model is created when the pane calls Initialize.
 */
using System.Windows.Controls;
using PowerUser.Views.Interfaces;
using ZalbeVik.ViewModels.Maps;

namespace ZalbeVik.Views.Maps
{
    /// <summary>
    /// The pane that edits the selected data map.
    /// </summary>
    public partial class TaskPaneMapsView : UserControl, ITaskPane
    {
        public TaskPaneMapsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call builds a new view model.
        /// </summary>
        public void Initialize()
        {
            var viewModel = new TaskPaneMapsViewModel();
            viewModel.Initialize();
            DataContext = viewModel;
        }
    }
}
