using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;

namespace PuCommon.Views
{
    /// <summary>
    /// Opens the add-in's windows over the Office window of the process.
    /// </summary>
    public partial class DialogHelper
    {
        public static DialogHelper Instance { get; } = new DialogHelper();

        /// <summary>
        /// Modal, owned by the Office window.
        /// </summary>
        public bool? ShowAsOfficeDialog(Window window)
        {
            SetOfficeOwner(window);
            return window.ShowDialog();
        }

        /// <summary>
        /// Modeless, owned by the Office window.
        /// </summary>
        public void Show(Window window)
        {
            SetOfficeOwner(window);
            window.Show();
        }

        private static void SetOfficeOwner(Window window)
        {
            IntPtr officeWindow = Process.GetCurrentProcess().MainWindowHandle;
            if (officeWindow != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = officeWindow;
            }
        }
    }
}
