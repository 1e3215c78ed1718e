/*
 * Passes the selected series index from this view's list to the TaskPaneChartsBase in its
 * DataContext, which reacts through OnSeriesSelectionChange.
 */
using PowerUser.Views.Controls;
using ZalbeVik.ViewModels.Charts;
using System.Windows.Controls;

namespace ZalbeVik.Views.Charts
{
	/// <summary>
	/// Interaction logic for SeriesView.xaml
	/// </summary>
	public partial class SeriesView : UserControl
	{
		public SeriesView()
		{
			InitializeComponent();
		}

		private void ComboBoxSeriesSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			TaskPaneChartsBase taskPaneModel = DataContext as TaskPaneChartsBase;

			if (taskPaneModel == null)
			{
				return;
			}

			ListView listView = sender as ListView;
			if (listView == null)
			{
				return;
			}

			// An empty list has nothing to select, so the model is not notified.
			if (listView.Items.Count <= 0)
			{
				return;
			}

			taskPaneModel.OnSeriesSelectionChange(listView.SelectedIndex);
		}
	}
}
