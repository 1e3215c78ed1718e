using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Common;
using ZalbeVik.ViewModels.Move;

namespace ZalbeVik.Views.Move
{
    /// <summary>
    /// Window for transposing a range into a destination range; the view model hides it while a range is picked.
    /// </summary>
    public partial class TransposeView : BaseWindow
    {
        private readonly TransposeViewModel _viewModel;

        protected override string PuTitle => Translations.TRANSPOSE_PROPER_CASE;

        public TransposeView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnTranspose").GetImage());

            _viewModel = new TransposeViewModel();
            _viewModel.Initialize(this);

            DataContext = _viewModel;

            if (_viewModel.Close == null)
                _viewModel.Close = Close;
        }
    }
}
