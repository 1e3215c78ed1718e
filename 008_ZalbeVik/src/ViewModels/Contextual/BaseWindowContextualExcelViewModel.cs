using PowerUser.ViewModels.Contextual;
using Microsoft.Office.Interop.Excel;

namespace ZalbeVik.ViewModels.Contextual
{
    /// <summary>
    /// Contextual window for a selected Excel range.
    /// </summary>
    internal abstract class BaseWindowContextualExcelViewModel : BaseWindowContextualViewModel
    {
        /// <summary>
        /// Set by Initialize and used by later updates.
        /// </summary>
        public Range Range { get; set; }
        /// <summary>
        /// Call when the window is opened to initilize viewmodel
        /// </summary>
        public abstract void Initialize(Range range);
    }
}
