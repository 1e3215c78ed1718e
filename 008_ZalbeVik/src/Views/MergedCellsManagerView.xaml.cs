/*
 * Window listing merged cell ranges. The constructor posts a progress message, lets the view model
 * collect the merged ranges, sizes the window from their count and binds the view model.
 * HasMergedCells then either confirms that ranges exist or closes the window and posts an info
 * notification instead.
 */
using System.Windows;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Interfaces.Support;
using ZalbeVik.ViewModels;
using PuCommon.Model;
using PuCommon.Model.Notifications;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Common;
using PuCommon.Views.Interfaces;
using System.Diagnostics.CodeAnalysis;
using PuCommon.Model.Enums;

namespace ZalbeVik.Views
{
    public partial class MergedCellsManagerView : BaseWindow, ISupportProgressManagerForm
    {
        private readonly MergedCellsManagerViewModel _viewModel;

        protected override string PuTitle => Translations.MERGED_CELLS_PROPER_CASE;
        protected override string HelpLink => "https://support.example/support/solutions/articles/80001022184-merged-cells-manager";

        public MergedCellsManagerView()
        {
            InitializeComponent();

            Icon = ResourcesManager.GetImageSource(CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnMergedCellsManager").GetImage());

            _viewModel = new MergedCellsManagerViewModel();
            ProgressManager.Update(Translations.FINDING_THE_MERGED_CELLS);
            _viewModel.Initialize();

            // Height grows by 30 per range from a base of 150; for example, 4 ranges give 270.
            // From 16 ranges on, it is capped at 600, which is also the value for exactly 15.
            Height = _viewModel.MergedRanges.Count > 15 ? 600 : 150 + (_viewModel.MergedRanges.Count * 30);

            DataContext = _viewModel;

            if (_viewModel.Close == null)
                _viewModel.Close = Close;
        }

        internal bool HasMergedCells()
        {
            // A false result means the window has already closed itself and the user has been
            // notified.
            if (_viewModel.MergedRanges.Count > 0) return true;

            Close();
            NotificationManager.AddNotification(new Notification(Translations.NOTIFICATION_TEXT_THERE_ARE_NO_MERGED_CELLS_IN_THE_ACTIVE_SHEET, Translations.NOTIFICATION_TITLE_THERE_ARE_NO_MERGED_CELLS_IN_THE_ACTIVE_SHEET, NotificationType.Info, 7));
            return false;
        }
    }
}
