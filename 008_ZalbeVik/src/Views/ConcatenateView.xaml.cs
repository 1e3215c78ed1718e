/*
 * Dialog window for concatenation. The view model is initialised with this window before it
 * becomes the data context and receives Close, and the separator combo box pushes each chosen
 * filter value into the view model.
 */
using System.Windows.Controls;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PowerUser.Model.Library.Filters;
using ZalbeVik.ViewModels;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Common;
using PuCommon.Views.Controls;
using System.Diagnostics.CodeAnalysis;

namespace ZalbeVik.Views
{
    public partial class ConcatenateView : BaseWindow
    {
        private readonly ConcatenateViewModel _viewModel;

        protected override string PuTitle => Translations.CONCATENATE;
        protected override string HelpLink => "https://support.example/support/solutions/articles/80001041852-concatenate-ranges-in-excel";

        public ConcatenateView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnConcatenate").GetImage());

            _viewModel = new ConcatenateViewModel();
            // Initialize runs before Close is assigned, so during that call the view model's Close
            // still holds whatever it had before.
            _viewModel.Initialize(this);

            DataContext = _viewModel;

            if (_viewModel.Close == null)
                _viewModel.Close = Close;
        }

        private void OnSeparatorFilteringChange(object sender, SelectionChangedEventArgs e)
        {
            // Anything other than a FilterValue selected in a FilteringComboBox is ignored.
            if ((sender as FilteringComboBox)?.SelectedItem is FilterValue filterValue)
                _viewModel.UpdateSeparator(filterValue);
        }
    }
}
