/*
 * Forwards the selected category index from this view's list to the TaskPaneWaterfallViewModel in
 * its DataContext; any exception from that call is logged instead of propagating.
 */
using PuCommon.Model.Helpers;
using ZalbeVik.ViewModels.Charts.Waterfall;
using System;
using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Waterfall
{
	/// <summary>
	/// Interaction logic for WaterfallSeriesAndCategoriesView.xaml
	/// </summary>
	public partial class WaterfallSeriesAndCategoriesView : UserControl
	{
		public WaterfallSeriesAndCategoriesView()
		{
			InitializeComponent();
		}

		private void ComboBoxCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Errors in the handler are caught, so a failing model update does not escape the
			// selection event.
			try
			{
				var taskPaneSeriesAndCategoriesViewModel = DataContext as TaskPaneWaterfallViewModel;
				if (taskPaneSeriesAndCategoriesViewModel == null)
				{
					return;
				}

				var listView = sender as ListView;
				if (listView != null)
				{
					taskPaneSeriesAndCategoriesViewModel.OnCategoriesSelectionChange(listView.SelectedIndex);
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex);
			}
		}
	}
}
