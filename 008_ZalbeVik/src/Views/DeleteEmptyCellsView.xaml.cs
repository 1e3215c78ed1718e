/*
 * Dialog window for deleting empty cells. It wires Return to the view model's OK command and
 * exposes two checks on the view model's state: whether it holds a range and whether it reports
 * merged cells.
 */
using System;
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
    public partial class DeleteEmptyCellsView : BaseWindow
    {
        private readonly DeleteEmptyCellsViewModel _viewModel;

        protected override string PuTitle => Translations.DELETE_EMPTY_CELLS_PROPER_CASE;
        protected override string HelpLink => "https://support.example/support/solutions/articles/80001022177-delete-empty-cells";

        public DeleteEmptyCellsView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnDeleteEmptyCells").GetImage());

            PreviewKeyDown += OnKeyDown;

            _viewModel = new DeleteEmptyCellsViewModel();

            // Close is assigned before Initialize here, so the view model can already close the
            // window while it initialises.
            if (_viewModel.Close == null)
                _viewModel.Close = Close;

            _viewModel.Initialize();
            DataContext = _viewModel;
        }

        public override void OnKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);

            if (e.Key == Key.Return)
                _viewModel.OkCommand.Execute(null);
        }

        /// <summary>
        /// A chosen range shows up as a non-null Range on the view model.
        /// </summary>
        internal bool HasChooseRange()
        {
            return _viewModel.Range != null;
        }

        /// <summary>
        /// Passes through the merged-cell flag exactly as the view model computed it.
        /// </summary>
        internal bool HasMergedCells()
        {
            return _viewModel.HasMergedCells;
        }
    }
}
