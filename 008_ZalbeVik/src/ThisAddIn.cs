using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using PowerUser.Model.Helpers;
using PowerUser.Model.Notifications;
using PuCommon.Model.Notifications;
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace ZalbeVik
{
    /// <summary>
    /// The class Excel loads: it puts Excel behind the add-in's model, sets the add-in going and hands
    /// Excel the ribbon. Excel asks for the ribbon and its XML before Startup, so the application
    /// object is registered as soon as the add-in is created.
    /// </summary>
    public sealed class ThisAddIn : AddInBase
    {
        internal Excel.Application Application;
        internal CustomTaskPaneCollection CustomTaskPanes = new CustomTaskPaneCollection();

        public ThisAddIn(Excel.Application application)
        {
            Application = application;
            OfficeGlobals.Instance.PuOfficeApplication = new ApplicationExcel { Application_Excel = Application };
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            NotificationManager.NotificationAdded += ShowNotification;
            TaskPaneManagerExcel.Instance.CustomTaskPanes = CustomTaskPanes;
            Initializer.Initialize();
            UdfHelper.TryLoad();
            WorkbookManager.DisableShortcuts();
            EventsExcel.Instance.Hook(Application);

            var tip = OfficeGlobals.Instance.PuOfficeApplication.GetNextNotification();
            if (tip != null)
                NotificationManager.AddNotification(tip);
        }

        /// <summary>
        /// Shows a notification to the user; a tip's action runs when the user confirms it.
        /// </summary>
        private static void ShowNotification(object sender, Notification notification)
        {
            var action = (notification as NotificationImpl)?.Action;
            if (MessageBox.Show(notification.Message, notification.Title, action == null ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel) == DialogResult.OK)
                action?.Execute();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            EventsExcel.Instance.Unhook(Application);
            NotificationManager.NotificationAdded -= ShowNotification;
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject() => new Ribbon();
    }
}
