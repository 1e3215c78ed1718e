using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Mekko
{
	/// <summary>
	/// Interaction logic for MekkoChartsView.xaml
	/// </summary>
	public partial class MekkoChartsView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML for this view.
		/// </summary>
		public MekkoChartsView()
		{
			InitializeComponent();
		}
	}
}
