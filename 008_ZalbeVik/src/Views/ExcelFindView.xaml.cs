/*
 * Search window. The view model is initialised, bound as the data context and given the window's
 * Close, and both the search button and each key release in the search box run the same Find.
 */
using System.Windows;
using System.Windows.Input;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using ZalbeVik.ViewModels;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Common;
using System.Diagnostics.CodeAnalysis;

namespace ZalbeVik.Views
{
    public partial class ExcelFindView : BaseWindow
    {
        private readonly ExcelFindViewModel _viewModel;

        protected override string PuTitle => Translations.FIND_FEATURES_PROPER_CASE;

        public ExcelFindView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnFind").GetImage());

            _viewModel = new ExcelFindViewModel();
            _viewModel.Initialize();

            DataContext = _viewModel;

            // The cast reads and sets the Close member as declared on MainViewModel rather than
            // any same-named member on the derived view model.
            if (((MainViewModel)_viewModel).Close == null)
                ((MainViewModel)_viewModel).Close = Close;
        }

        private void OnSearch(object sender, RoutedEventArgs e)
        {
            _viewModel.Find();
        }

        /// <summary>
        /// Runs on every key release, including non-text keys, so a search follows each keystroke.
        /// </summary>
        private void TextBox_search_KeyUp(object sender, KeyEventArgs e)
        {
            _viewModel.Find();
        }
    }
}
