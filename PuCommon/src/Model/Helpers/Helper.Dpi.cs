using System;
using System.Runtime.InteropServices;

namespace PuCommon.Model.Helpers
{
    public static partial class Helper
    {
        private const float DEFAULT_DPI = 96f;

        [DllImport("user32.dll")]
        private static extern uint GetDpiForWindow(IntPtr hWnd);

        /// <summary>
        /// Turns a point in screen pixels into the device-independent units (1/96 inch) in which WPF
        /// places windows, at the dpi of the given window's monitor.
        /// </summary>
        public static PuPoint GetDpiAwarePoint(float x, float y, nint hWnd)
        {
            var scale = GetDpiForWindow(hWnd) / DEFAULT_DPI;
            return new PuPoint(x / scale, y / scale);
        }
    }
}
