using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Tornado
{
	/// <summary>
	/// Interaction logic for TornadoChartsView.xaml
	/// </summary>
	public partial class TornadoChartsView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML for this view.
		/// </summary>
		public TornadoChartsView()
		{
			InitializeComponent();
		}
	}
}
