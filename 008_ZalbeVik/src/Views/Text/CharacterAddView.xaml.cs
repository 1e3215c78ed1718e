/*
 * Shows the add-characters window. The constructor loads the XAML and takes its icon from the
 * "btnCharactersAdd" ribbon control. It builds the view model and passes the window itself to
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
    /// Window for adding characters at a position within the texts of a range.
    /// </summary>
    public partial class CharacterAddView : BaseWindow
    {
        private readonly CharacterAddViewModel _viewModel;

        protected override string PuTitle => Translations.ADD_CHARACTERS_PROPER_CASE;

        public CharacterAddView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnCharactersAdd").GetImage());

            _viewModel = new CharacterAddViewModel();
            _viewModel.Initialize(this);

            DataContext = _viewModel;

            if (_viewModel.Close == null)
                _viewModel.Close = Close;
        }
    }
}
