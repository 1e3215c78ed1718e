/*
 * Renames the active Excel workbook. Initialize splits the active workbook's name into an editable
 * base name and a kept extension. EditCommand joins the two parts back together. If the joined
 * name equals the current name, the window closes without any change; otherwise the command asks
 * PuWorkbookManager to rename the file and closes the window only when that succeeds. Initialize
 * must run before the command, or the extension part stays empty.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.TabExplorer;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Model.Resources;
using PuCommon.Properties;
using PuCommon.Views.Helpers;
using System;
using System.IO;
using System.Windows.Input;

namespace ZalbeVik.ViewModels.Files
{
    internal class WorkbookRenamerViewModel : PuCommon.ViewModels.Common.MainViewModel
    {
        private string _workbookName;
        public string WorkbookName
        {
            get => _workbookName;
            set
            {
                SetProperty(() => WorkbookName, ref _workbookName, value);
            }
        }

        private string _extension = string.Empty;

        private String FullWorkbookName
        {
            // For example, the base name Budget and the extension .xlsx give Budget.xlsx.
            get => WorkbookName + _extension;
        }

        internal void Initialize()
        {
            WorkbookName = System.IO.Path.GetFileNameWithoutExtension(ConstantsExcel.Instance.Application.ActiveWorkbook.Name);
            _extension = System.IO.Path.GetExtension(ConstantsExcel.Instance.Application.ActiveWorkbook.Name);
            // A name with no extension, such as Book1, gets .xlsx. FullWorkbookName then becomes
            // Book1.xlsx, which no longer equals the current name.
            if (string.IsNullOrEmpty(_extension))
            {
                _extension = ".xlsx";
            }
        }

        private CustomRelayCommand _editCommand;
        public ICommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new CustomRelayCommand(() =>
            {
                // A blank or whitespace-only name does nothing and leaves the window open.
                if (string.IsNullOrWhiteSpace(WorkbookName)) { return; }
                var workbook = new PuWorkbook { Name = ConstantsExcel.Instance.Application.ActiveWorkbook.Name };
                if (FullWorkbookName == workbook.Name)
                {
                    Close?.Invoke();
                    return;
                }

                // On failure the command returns without closing the window, so the user can
                // change the name and try again.
                if (!PuWorkbookManager.Instance.TryRenameExcelFile(ConstantsExcel.Instance.Application, workbook, FullWorkbookName))
                {
                    return;
                }

                Close?.Invoke();
            })); }
        }
    }
}
