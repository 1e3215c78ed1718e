/*
 * Subscribes one shared handler object to the application's selection and change events. A new
 * selection hides the pointer and offers the calendar for the selected range; a change autofits
 * the changed cells' columns when that setting is on.
 */
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.Interfaces;
using ZalbeVik.Model.Enums;
using ZalbeVik.Model.Managers;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Excel's events that drive the pointer, the automatic calendar and the autofit.
    /// </summary>
    public class EventsExcel : IOfficeEvents
    {
        public static EventsExcel Instance { get; } = new EventsExcel();

        private EventsExcel()
        {
        }

        public void Hook(Application application)
        {
            application.SheetSelectionChange += OnSheetSelectionChange;
            application.SheetChange += OnSheetChange;
        }

        /// <summary>
        /// Unhook removes the same two handlers, so it must be given the application that was
        /// hooked.
        /// </summary>
        public void Unhook(Application application)
        {
            application.SheetSelectionChange -= OnSheetSelectionChange;
            application.SheetChange -= OnSheetChange;
        }

        private void OnSheetSelectionChange(object sheet, Range target)
        {
            PointerHelper.TryShowHide(false);
            ContextualRangesManager.ShowContextualRanges(target, ContextualRangeType.Calendar);
        }

        private void OnSheetChange(object sheet, Range target)
        {
            AutoFitHelper.TryAutoFit(target);
        }
    }
}
