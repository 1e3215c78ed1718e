namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Switches the calendar that opens on a selected date cell (see EventsExcel).
    /// </summary>
    internal static class CalendarHelper
    {
        internal static void ToggleCalendarActivation(bool isActive)
        {
            ConstantsExcel.Instance.UserSettingsManager.IsCalendarActive = isActive;
        }
    }
}
