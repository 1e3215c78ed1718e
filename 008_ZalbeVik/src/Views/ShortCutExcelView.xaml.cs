/*
 * Shows the keyboard-shortcuts window. The constructor loads the XAML and takes its icon from the
 * "btnExcelShortcuts" ribbon control. It creates and initializes the view model before binding it
 * as DataContext, so the bindings see a filled model. It gives the view model the window's Close
 * unless the view model already set one.
 */
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Common;
using ZalbeVik.ViewModels;

namespace ZalbeVik.Views
{
    /// <summary>
    /// Read-only list of the keyboard shortcuts, group by group.
    /// </summary>
    public partial class ShortCutExcelView : BaseWindow
    {
        private readonly ShortCutExcelViewModel _viewModel;

        protected override string PuTitle => Translations.KEYBOARD_SHORTCUTS_PROPER_CASE;

        public ShortCutExcelView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnExcelShortcuts").GetImage());

            _viewModel = new ShortCutExcelViewModel();
            _viewModel.Initialize();

            DataContext = _viewModel;

            if (_viewModel.Close == null)
                _viewModel.Close = Close;
        }
    }
}
