using Microsoft.Office.Interop.Excel;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Fits the columns of changed cells to their content while the setting is on.
    /// </summary>
    internal static class AutoFitHelper
    {
        internal static void ToggleAutoFitActivation(bool isActivated)
        {
            ConstantsExcel.Instance.UserSettingsManager.IsAutoFitActive = isActivated;
        }

        /// <summary>
        /// Fits the columns of the range, or of the whole used range of the active sheet when the
        /// range is null.
        /// </summary>
        internal static void TryAutoFit(Range range)
        {
            if (!ConstantsExcel.Instance.UserSettingsManager.IsAutoFitActive)
                return;
            (range ?? ConstantsExcel.Instance.ActiveSheet.UsedRange).EntireColumn.AutoFit();
        }
    }
}
