using System.Windows.Controls;

namespace ZalbeVik.Views.Charts
{
	/// <summary>
	/// Interaction logic for ChartsView.xaml
	/// </summary>
	public partial class ChartsView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML; named elements are null before this call.
		/// </summary>
		public ChartsView()
		{
			InitializeComponent();
		}
	}
}
