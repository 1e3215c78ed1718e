/*
 * Wraps the WPF view in an ElementHost that fills a WinForms UserControl, because VSTO custom task
 * panes host WinForms controls, and adds that control to the pane collection under the given
 * title.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;

namespace ZalbeVik.Model.TaskPanes
{
    /// <summary>
    /// One task pane of one workbook: a VSTO pane whose WinForms control hosts the WPF view.
    /// </summary>
    class TaskPaneObjectExcel
    {
        public CustomTaskPane ActiveTaskPane { get; }
        public System.Windows.Controls.UserControl WpfUserControl { get; }
        public Workbook Workbook { get; }
        public string Title { get; }

        public TaskPaneObjectExcel(CustomTaskPaneCollection customTaskPanes, Workbook workbook, string title, System.Windows.Controls.UserControl wpfUserControl)
        {
            Workbook = workbook;
            Title = title;
            WpfUserControl = wpfUserControl;

            var hostControl = new UserControl();
            hostControl.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = wpfUserControl });
            // The pane attaches to the application's active window at the moment of construction;
            // when TaskPaneManagerExcel builds it, that is the window of the active workbook.
            ActiveTaskPane = customTaskPanes.Add(hostControl, title, workbook.Application.ActiveWindow);
        }
    }
}
