using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Waterfall
{
	/// <summary>
	/// Interaction logic for WaterfallChartsView.xaml
	/// </summary>
	public partial class WaterfallChartsView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML for this view.
		/// </summary>
		public WaterfallChartsView()
		{
			InitializeComponent();
		}
	}
}
