using System.Windows.Controls;

namespace ZalbeVik.Views.Charts.Mekko
{
	/// <summary>
	/// Interaction logic for MekkoSeriesView.xaml
	/// </summary>
	public partial class MekkoSeriesView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML for this view.
		/// </summary>
		public MekkoSeriesView()
		{
			InitializeComponent();
		}
	}
}
