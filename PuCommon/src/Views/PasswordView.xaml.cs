using PuCommon.Properties;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Common;

namespace PuCommon.Views
{
    /// <summary>
    /// Asks for a password. The view model's OkCommand receives the PasswordBox and reads its Password.
    /// </summary>
    public partial class PasswordView : BaseWindow
    {
        protected override string PuTitle => Translations.PASSWORD;

        public PasswordView(object viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            if (viewModel is MainViewModel mainViewModel && mainViewModel.Close == null)
                mainViewModel.Close = Close;
            PasswordBox.Focus();
        }
    }
}
