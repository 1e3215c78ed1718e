using System;
using System.Runtime.InteropServices;

namespace PuCommon.Model.Helpers
{
    public enum DpiAwarenessContext
    {
        Unaware = -1,
        SystemAware = -2,
        PerMonitorAware = -3,
        PerMonitorAwareV2 = -4
    }

    public static partial class DpiHelper
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetThreadDpiAwarenessContext(IntPtr dpiContext);

        /// <summary>
        /// Sets the dpi awareness of the calling thread, so that the windows it opens next are laid out
        /// for the monitor they are on. Returns the previous context.
        /// </summary>
        public static IntPtr SetThreadDpiAwareness(DpiAwarenessContext context)
        {
            return SetThreadDpiAwarenessContext(new IntPtr((int)context));
        }
    }
}
