/*
 * Opens the renaming dialog with the rename button's icon, a fresh view model and the name box
 * focused.
 */
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Common;
using ZalbeVik.ViewModels.Files;

namespace ZalbeVik.Views.Files
{
    /// <summary>
    /// Asks for the active workbook's new name, without its extension.
    /// </summary>
    public partial class WorkbookRenamerView : BaseWindow
    {
        private readonly WorkbookRenamerViewModel _viewModel;

        protected override string PuTitle => Translations.RENAME_WORKBOOK_PROPER_CASE;

        public WorkbookRenamerView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnRenameWorkbook").GetImage());

            _viewModel = new WorkbookRenamerViewModel();
            _viewModel.Initialize();

            DataContext = _viewModel;

            // A close action already set by the view model is kept.
            if (_viewModel.Close == null)
                _viewModel.Close = Close;

            // The whole name is selected so that typing replaces it.
            WorkbookNameTextBox.Focus();
            WorkbookNameTextBox.SelectAll();
        }
    }
}
