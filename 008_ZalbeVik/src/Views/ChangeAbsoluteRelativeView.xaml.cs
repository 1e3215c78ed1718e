/*
 * Dialog window for the absolute/relative change command. It builds its view model, binds it as
 * the data context, hands it the window's Close, and routes the Return key to the view model's OK
 * command.
 */
using System.Windows;
using System.Windows.Input;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using ZalbeVik.ViewModels;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Common;

namespace ZalbeVik.Views
{
    public partial class ChangeAbsoluteRelativeView : BaseWindow
    {
        private readonly ChangeAbsoluteRelativeViewModel _viewModel;

        protected override string PuTitle => Translations.CHANGE_ABSOLUTE_RELATIVE;
        protected override string HelpLink => "https://support.example/support/solutions/articles/80001024891-absolute-relative";

        public ChangeAbsoluteRelativeView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnChangeAbsoluteRelative").GetImage());

            PreviewKeyDown += OnKeyDown;

            _viewModel = new ChangeAbsoluteRelativeViewModel();

            DataContext = _viewModel;

            // Close is only supplied when the view model has none, so a handler it already holds
            // is kept.
            if (_viewModel.Close == null)
                _viewModel.Close = Close;
        }

        public override void OnKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);

            // Return runs the OK command after the base key handling, so Enter acts like the OK
            // button.
            if (e.Key == Key.Return)
                _viewModel.OkCommand.Execute(null);
        }
    }
}
