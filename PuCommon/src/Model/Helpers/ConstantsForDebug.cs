namespace PuCommon.Model.Helpers
{
    /// <summary>
    /// Switches for trying the add-in while developing. Both are off in a release.
    /// </summary>
    public partial class ConstantsForDebug
    {
        public static ConstantsForDebug Instance { get; } = new ConstantsForDebug();

        /// <summary>
        /// Behave as the free version even with a valid licence.
        /// </summary>
        public bool FOR_DEBUG_IS_FREE_VERSION { get; set; }

        /// <summary>
        /// Show a tip each time one may be shown, instead of one time in a few.
        /// </summary>
        public bool FOR_DEBUG_ALWAYS_GET_SERVER_NOTIF { get; set; }
    }
}
