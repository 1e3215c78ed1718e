using System;
using System.Windows;
using System.Windows.Interop;

namespace RallaVik.Migration.Common.Utilities
{
    public static class WindowUtility
    {
        /// <summary>
        /// The handle of the window that holds the element, or zero when it is not shown.
        /// </summary>
        public static IntPtr GetWindowHandle(UIElement element)
        {
            return (PresentationSource.FromVisual(element) as HwndSource)?.Handle ?? IntPtr.Zero;
        }
    }
}
