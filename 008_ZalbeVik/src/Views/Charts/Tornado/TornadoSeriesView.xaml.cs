using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Tornado
{
	/// <summary>
	/// Interaction logic for TornadoSeriesView.xaml
	/// </summary>
	public partial class TornadoSeriesView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML for this view.
		/// </summary>
		public TornadoSeriesView()
		{
			InitializeComponent();
		}
	}
}
