/*
 * Keeps one task pane of each kind per workbook, keyed first by workbook and then by kind, and
 * builds each pane from the Views table the first time it is shown. ShowTaskPane only forwards to
 * ToggleTaskPaneVisibility with true. ToggleTaskPaneVisibility finds or makes the active
 * workbook's inner dictionary, rebuilds a pane whose control was disposed, and initializes the
 * view before making the pane visible. New panes are added to whatever collection CustomTaskPanes
 * holds at that moment.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using PowerUser.Model.Helpers;
using PowerUser.Model.TaskPane;
using PowerUser.ViewModels.TaskPane;
using PowerUser.Views.TaskPane;
using PowerUser.Views.Interfaces;
using PuCommon.Model.Helpers;
using ZalbeVik.Model.TaskPanes;
using ZalbeVik.Model.Mekko;
using ZalbeVik.Model.Sankey;
using ZalbeVik.Model.Tornado;
using ZalbeVik.Model.Waterfall;
using ZalbeVik.Views.Charts.Mekko;
using ZalbeVik.Views.Charts.Sankey;
using ZalbeVik.Views.Charts.Tornado;
using ZalbeVik.Views.Charts.Waterfall;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Opens and hides the add-in's task panes; each workbook has its own pane of each kind,
    /// made the first time it is shown.
    /// </summary>
    class TaskPaneManagerExcel
    {
        /// <summary>
        /// The private constructor makes this the only instance, so every caller shares one
        /// TaskPaneStorage.
        /// </summary>
        public static TaskPaneManagerExcel Instance { get; } = new TaskPaneManagerExcel();

        /// <summary>
        /// The add-in's pane collection, which the host hands over at startup.
        /// </summary>
        public CustomTaskPaneCollection CustomTaskPanes { get; set; } = new CustomTaskPaneCollection();

        /// <summary>
        /// The outer key is the workbook and the inner key is the pane kind;
        /// ToggleTaskPaneVisibility makes each inner dictionary when it is first needed.
        /// </summary>
        public Dictionary<Workbook, Dictionary<TaskPaneEnum, TaskPaneObjectExcel>> TaskPaneStorage { get; } = new Dictionary<Workbook, Dictionary<TaskPaneEnum, TaskPaneObjectExcel>>();

        /// <summary>
        /// The title and the view of each kind of pane.
        /// </summary>
        public Dictionary<TaskPaneEnum, Tuple<Func<string>, Func<System.Windows.Controls.UserControl>>> Views { get; } = new Dictionary<TaskPaneEnum, Tuple<Func<string>, Func<System.Windows.Controls.UserControl>>>
        {
            { TaskPaneEnum.Mekko, Tuple.Create<Func<string>, Func<System.Windows.Controls.UserControl>>(() => MekkoManagerExcel.TaskPaneTitle, () => new TaskPaneMekkoView()) },
            { TaskPaneEnum.Sankey, Tuple.Create<Func<string>, Func<System.Windows.Controls.UserControl>>(() => SankeyManagerExcel.TaskPaneTitle, () => new TaskPaneSankeyView()) },
            { TaskPaneEnum.Waterfall, Tuple.Create<Func<string>, Func<System.Windows.Controls.UserControl>>(() => WaterfallManagerExcel.TaskPaneTitle, () => new TaskPaneWaterfallView()) },
            { TaskPaneEnum.Tornado, Tuple.Create<Func<string>, Func<System.Windows.Controls.UserControl>>(() => TornadoManagerExcel.TaskPaneTitle, () => new TaskPaneTornadoView()) },
            { TaskPaneEnum.Maps, Tuple.Create<Func<string>, Func<System.Windows.Controls.UserControl>>(() => PuCommon.Properties.Translations.EDIT_MAP_DESIGN, () => new Views.Maps.TaskPaneMapsView()) },
            { TaskPaneEnum.TabExplorer, Tuple.Create<Func<string>, Func<System.Windows.Controls.UserControl>>(() => TaskPaneTabExplorerViewModel.TaskPaneTitle, () => new TaskPaneTabExplorerView(() => new TaskPaneTabExplorerViewModel(ConstantsExcel.Instance.Application, OfficeGlobals.Instance.PuOfficeApplication.FeatureUsageKeys, ActionsExcel.RenameWorkbook))) },
            { TaskPaneEnum.Library, Tuple.Create<Func<string>, Func<System.Windows.Controls.UserControl>>(() => PuCommon.Properties.Translations.TEMPLATES_PROPER_CASE, () => new Views.Library.TaskPaneLibraryView()) }
        };

        private TaskPaneManagerExcel()
        {
        }

        /// <summary>
        /// MapHelper.EditMapDesign calls this to open the Maps pane.
        /// </summary>
        public void ShowTaskPane(TaskPaneEnum taskPaneEnum)
        {
            ToggleTaskPaneVisibility(taskPaneEnum, true);
        }

        /// <summary>
        /// Shows or hides the active workbook's pane. A pane is made (or made again, when its
        /// control was disposed) only to be shown; each showing builds a fresh view model.
        /// </summary>
        public void ToggleTaskPaneVisibility(TaskPaneEnum taskPaneEnum, bool isVisible)
        {
            // The workbook that is active when the call is made picks the pane set, so the same
            // kind of pane can be open in two workbooks independently.
            var workbook = ConstantsExcel.Instance.Application.ActiveWorkbook;
            if (!TaskPaneStorage.TryGetValue(workbook, out var taskPanes))
                TaskPaneStorage[workbook] = taskPanes = new Dictionary<TaskPaneEnum, TaskPaneObjectExcel>();

            // A stored pane whose host control has been disposed counts as missing, so it is built
            // again instead of being reused.
            if (!taskPanes.TryGetValue(taskPaneEnum, out var taskPane) || taskPane.ActiveTaskPane.Control.IsDisposed)
            {
                // Hiding a pane that does not exist does nothing, so no pane is ever built only to
                // be hidden.
                if (!isVisible)
                    return;
                // A kind with no entry in Views is logged and skipped, and no pane is stored for
                // it.
                if (!Views.TryGetValue(taskPaneEnum, out var view))
                {
                    LogHelper.Warning($"No view for the task pane {taskPaneEnum}");
                    return;
                }
                // Item1 is called here, so the title is read once when the pane is made; Item2
                // makes a new WPF view for each pane that is built.
                taskPanes[taskPaneEnum] = taskPane = new TaskPaneObjectExcel(CustomTaskPanes, workbook, view.Item1(), view.Item2());
            }

            // Initialize runs on every showing, before Visible is set, so the view model is fresh
            // when the pane appears; views that do not implement ITaskPane are shown without it.
            if (isVisible)
                (taskPane.WpfUserControl as ITaskPane)?.Initialize();
            taskPane.ActiveTaskPane.Visible = isVisible;
        }
    }
}
