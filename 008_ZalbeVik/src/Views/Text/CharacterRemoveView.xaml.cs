/*
 * Shows the remove-characters window. The constructor loads the XAML and takes its icon from the
 * "btnCharactersRemove" ribbon control. It builds the view model and passes the window itself to
 * Initialize. Only then does it bind the model as DataContext, and it gives the model the window's
 * Close unless the model already set one.
 */
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Common;
using ZalbeVik.ViewModels.Text;

namespace ZalbeVik.Views.Text
{
    /// <summary>
    /// Window for removing characters from the texts of a range.
    /// </summary>
    public partial class CharacterRemoveView : BaseWindow
    {
        private readonly CharacterRemoveViewModel _viewModel;

        protected override string PuTitle => Translations.REMOVE_CHARACTERS_PROPER_CASE;

        public CharacterRemoveView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnCharactersRemove").GetImage());

            _viewModel = new CharacterRemoveViewModel();
            _viewModel.Initialize(this);

            DataContext = _viewModel;

            if (_viewModel.Close == null)
                _viewModel.Close = Close;
        }
    }
}
