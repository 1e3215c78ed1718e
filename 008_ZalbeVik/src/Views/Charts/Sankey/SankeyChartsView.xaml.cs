using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Sankey
{
	/// <summary>
	/// Interaction logic for SankeyChartsView.xaml
	/// </summary>
	public partial class SankeyChartsView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML for this view.
		/// </summary>
		public SankeyChartsView()
		{
			InitializeComponent();
		}
	}
}
