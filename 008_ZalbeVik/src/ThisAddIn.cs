using System;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using PowerUser.Model.Helpers;
using ZalbeVik.Model;
using ZalbeVik.Model.Helpers;
using Excel = Microsoft.Office.Interop.Excel;

namespace ZalbeVik
{
    /// <summary>
    /// The class Excel loads: it puts Excel behind the add-in's model, sets the add-in going and hands
    /// Excel the ribbon.
    /// </summary>
    public sealed class ThisAddIn : AddInBase
    {
        internal Excel.Application Application;
        internal CustomTaskPaneCollection CustomTaskPanes = new CustomTaskPaneCollection();

        public ThisAddIn(Excel.Application application)
        {
            Application = application;
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            OfficeGlobals.Instance.PuOfficeApplication = new ApplicationExcel { Application_Excel = Application };
            TaskPaneManagerExcel.Instance.CustomTaskPanes = CustomTaskPanes;
            Initializer.Initialize();
            UdfHelper.TryLoad();
            WorkbookManager.DisableShortcuts();
            EventsExcel.Instance.Hook(Application);
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            EventsExcel.Instance.Unhook(Application);
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject() => new Ribbon();
    }
}
