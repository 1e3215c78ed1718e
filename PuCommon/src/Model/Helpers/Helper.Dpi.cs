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
        /// Scales a point given in 96-dpi units to the dpi of the window.
        /// </summary>
        public static PuPoint GetDpiAwarePoint(float x, float y, nint hWnd)
        {
            var scale = GetDpiForWindow(hWnd) / DEFAULT_DPI;
            return new PuPoint(x * scale, y * scale);
        }
    }
}
