using System;
using System.Windows.Controls;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.ViewModels.Contextual;

namespace ZalbeVik.Views.Contextual
{
    /// <summary>
    /// A calendar beside a cell: the date picked is written to the cell. Opened from the context
    /// menu it takes the focus; opened on selecting a date cell it leaves the focus in Excel.
    /// </summary>
    public partial class CellCalendarContextualExcelView : BaseWindowContextualExcel
    {
        private readonly CellCalendarContextualExcelViewModel _viewModel;

        public CellCalendarContextualExcelView(Range range, bool fromContextMenu) : base(range)
        {
            InitializeComponent();

            ShowActivated = fromContextMenu;

            _viewModel = new CellCalendarContextualExcelViewModel();
            _viewModel.Initialize(range);

            DataContext = _viewModel;

            if (_viewModel.Close == null)
                _viewModel.Close = Close;

            if (DateTime.TryParse(_viewModel.DateCell, out var date))
            {
                Calendar.SelectedDate = date;
                Calendar.DisplayDate = date;
            }
            Calendar.SelectedDatesChanged += OnSelectedDatesChanged;
        }

        private void OnSelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Calendar.SelectedDate is DateTime date)
                _viewModel.DateCell = date.ToShortDateString();
        }
    }
}
