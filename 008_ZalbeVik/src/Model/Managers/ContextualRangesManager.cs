/*
 * Chooses and opens a contextual window for an Excel range; the only windows built here are cell
 * calendar views. ShowContextualRanges asks GetWindowContextual for a view, then shows it and
 * calls PostInitialize.
 */
using ZalbeVik.Model.Enums;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Helpers.Extensions;
using ZalbeVik.Views.Contextual;
using PuCommon.Model.Enums;
using PuCommon.Model.Helpers;
using PuCommon.Views;
using System;

namespace ZalbeVik.Model.Managers
{
    internal class ContextualRangesManager
    {
        /// <summary>
        /// Order matters: per-monitor DPI awareness is set on the thread before the window is
        /// shown, and PostInitialize runs only after Show. A null view ends the call quietly. Any
        /// exception is logged, the window is closed if one was created, and nothing is rethrown.
        /// </summary>
        internal static void ShowContextualRanges(Microsoft.Office.Interop.Excel.Range range, ContextualRangeType contextualRangeType)
        {
            BaseWindowContextualExcel windowContextual = null;
            try
            {
                windowContextual = GetWindowContextual(range, contextualRangeType);
                if (windowContextual == null) return;
                DpiHelper.SetThreadDpiAwareness(DpiAwarenessContext.PerMonitorAware);
                DialogHelper.Instance.Show(windowContextual);
                
                windowContextual.PostInitialize();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                windowContextual?.Close();
            }
        }
        
        /// <summary>
        /// The Calendar case opens a view only when the user setting is on, the range has no
        /// validation list and it holds a date, so a date cell with a validation list gets null.
        /// CalendarContextMenu skips all three checks. The two cases pass false and true
        /// respectively to the view, and any other type returns null.
        /// </summary>
        private static BaseWindowContextualExcel GetWindowContextual(Microsoft.Office.Interop.Excel.Range range, ContextualRangeType contextualRangeType)
        {
            switch (contextualRangeType)
            {
                case ContextualRangeType.Calendar:
                    var mustOpenCalendar = ConstantsExcel.Instance.UserSettingsManager.IsCalendarActive;
                    return 
                        mustOpenCalendar && !range.HasValidationList() && range.IsDate() ? 
                        new CellCalendarContextualExcelView(range, false) : 
                        null;

                case ContextualRangeType.CalendarContextMenu:
                    return new CellCalendarContextualExcelView(range, true);
            }

            return null;
        }
    }
}
