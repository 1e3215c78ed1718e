/*
 * Lets a window edit one Excel range as a date. Initialize reads the range's date text into
 * DateCell and stores the range, and each later change to DateCell writes the text back into that
 * range. The _canClose flag works as a guard: Update does nothing while it is false, and both
 * methods set it back to true in their finally blocks.
 */
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers.Extensions;
using PuCommon.Model;
using PuCommon.Model.FeatureUsages;
using PuCommon.Model.Helpers;
using PuCommon.Model.Resources;
using System;
using System.Windows.Media;

namespace ZalbeVik.ViewModels.Contextual
{
    internal class CellCalendarContextualExcelViewModel : BaseWindowContextualExcelViewModel, PuCommon.Model.Interfaces.IDatePickerStyle
    {
        private string _dateCell;
        #region Commands

        public ImageSource CalendarImage { get => ResourcesManager.GetImageSource("Calendar.png"); }

        public string DateCell
        {
            get => _dateCell;
            set
            {
                // Update runs only when SetProperty reports that the value was applied, so the
                // cell is written once for each accepted edit.
                if (SetProperty(() => DateCell, ref _dateCell, value))
                {
                    Update();
                }
            }
        }

        protected override void UpdateColors()
        {
        }

        protected override void Update()
        {
            try
            {
                if (!_canClose) { return; }
                _canClose = false;
                LogHelper.Information("Trying to update calendar cell");
                FeatureUsageManager.Update("EXCEL.CALENDAR_CELL.UPDATE");
                // FormulaLocal makes Excel read the text with the user's regional settings, so a
                // date typed in the local format is taken as that date.
                Range.FormulaLocal = _dateCell;
            }
            finally { _canClose = true; }
        }

        public override void Initialize(Range range)
        {
            try
            {
                _canClose = false;
                string s = range.TryConvertToDate();
                // An empty result keeps the previous _dateCell, which is null on the first call.
                if (s != String.Empty)
                {
                    // The field is set directly rather than through DateCell, so loading the value
                    // does not write it back into the cell.
                    _dateCell = s;
                }
                Range = range;
            }
            finally { _canClose = true; }
        }

        #endregion
    }
}
