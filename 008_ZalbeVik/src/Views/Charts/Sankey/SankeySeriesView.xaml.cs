using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Sankey
{
	/// <summary>
	/// Interaction logic for SankeySeriesView.xaml
	/// </summary>
	public partial class SankeySeriesView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML for this view.
		/// </summary>
		public SankeySeriesView()
		{
			InitializeComponent();
		}
	}
}
