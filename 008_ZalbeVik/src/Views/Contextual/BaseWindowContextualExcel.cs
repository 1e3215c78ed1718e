using System;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers.Extensions;

namespace ZalbeVik.Views.Contextual
{
    /// <summary>
    /// A small borderless window shown at the bottom-right corner of a range; it closes as soon as
    /// it loses the focus.
    /// </summary>
    public class BaseWindowContextualExcel : System.Windows.Window
    {
        protected readonly Range _range;

        public BaseWindowContextualExcel(Range range)
        {
            _range = range;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Topmost = true;
            Deactivated += OnDeactivated;
        }

        /// <summary>
        /// Called once the window is shown: moves it beside its range.
        /// </summary>
        public void PostInitialize()
        {
            var position = _range.GetAbsolutePosition();
            Left = position.Left;
            Top = position.Top;
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            Close();
        }
    }
}
