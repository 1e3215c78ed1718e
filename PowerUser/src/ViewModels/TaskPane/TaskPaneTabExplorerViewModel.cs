using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.FeatureUsages;
using PowerUser.Model.TabExplorer;
using PowerUser.Properties;
using PuCommon.Model.FeatureUsages;
using PuCommon.ViewModels.Common;
using PuCommon.Views.Helpers;

namespace PowerUser.ViewModels.TaskPane
{
    /// <summary>
    /// The tab explorer pane's model; the add-ins find the pane by its title.
    /// It lists the open workbooks with their sheets, activates the chosen one, opens the folder of a
    /// saved workbook and hands a workbook to the add-in's rename.
    /// </summary>
    public class TaskPaneTabExplorerViewModel : MainViewModel
    {
        public static string TaskPaneTitle => Resources.TAB_EXPLORER;

        private readonly Application _application;
        private readonly IFeatureUsageKeys _featureUsageKeys;
        private readonly Action _renameActiveWorkbook;

        public TaskPaneTabExplorerViewModel(Application application, IFeatureUsageKeys featureUsageKeys, Action renameActiveWorkbook)
        {
            _application = application;
            _featureUsageKeys = featureUsageKeys;
            _renameActiveWorkbook = renameActiveWorkbook;
        }

        private List<PuWorkbook> _workbooks = new List<PuWorkbook>();
        public List<PuWorkbook> Workbooks
        {
            get => _workbooks;
            set => SetProperty(() => Workbooks, ref _workbooks, value);
        }

        /// <summary>
        /// Reads the open workbooks and their sheets, in Excel's order.
        /// </summary>
        public void Initialize()
        {
            var workbooks = new List<PuWorkbook>();
            foreach (Workbook excelWorkbook in _application.Workbooks)
            {
                var workbook = new PuWorkbook { Name = excelWorkbook.Name };
                foreach (dynamic sheet in excelWorkbook.Sheets)
                {
                    workbook.Sheets.Add(new PuSheet { Workbook = workbook, Name = sheet.Name });
                }
                workbooks.Add(workbook);
            }
            Workbooks = workbooks;
        }

        /// <summary>
        /// Takes a PuWorkbook or a PuSheet.
        /// </summary>
        public ICommand ActivateCommand => new CustomRelayCommand<object>(Activate);

        public ICommand OpenFileDirectoryCommand => new CustomRelayCommand<PuWorkbook>(OpenFileDirectory);

        public ICommand RenameCommand => new CustomRelayCommand<PuWorkbook>(Rename);

        public void Activate(object item)
        {
            var sheet = item as PuSheet;
            var workbook = _application.Workbooks[(sheet?.Workbook ?? (PuWorkbook)item).Name];
            // Excel activates a sheet only in the active workbook.
            workbook.Activate();
            if (sheet != null)
            {
                workbook.Sheets[sheet.Name].Activate();
            }
            FeatureUsageManager.Update(_featureUsageKeys.TabExplorerActivate);
        }

        /// <summary>
        /// A workbook that was never saved has no folder, and nothing is opened.
        /// </summary>
        public void OpenFileDirectory(PuWorkbook workbook)
        {
            var path = _application.Workbooks[workbook.Name].Path;
            if (!OfficeFileManager.Instance.IsSaved(path))
            {
                return;
            }
            Process.Start(path);
            FeatureUsageManager.Update(_featureUsageKeys.TabExplorerOpenFileDirectory);
        }

        /// <summary>
        /// The add-in's rename works on the active workbook, so the chosen one is activated first;
        /// the list is read again afterwards to show the new name.
        /// </summary>
        public void Rename(PuWorkbook workbook)
        {
            _application.Workbooks[workbook.Name].Activate();
            _renameActiveWorkbook();
            FeatureUsageManager.Update(_featureUsageKeys.TabExplorerRename);
            Initialize();
        }
    }
}
