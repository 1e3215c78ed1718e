/*
 * Gathers the add-in's Excel commands as static entry points. Each one forwards to a singleton
 * manager (WorkbookManager, WorksheetManager, the chart managers) or to a static helper, so the
 * class itself holds no state. Most methods are one-line pass-throughs. The others add one step
 * around the call: running it under ProgressManager, opening a new view through DialogHelper,
 * hiding progress in a finally block, logging and swallowing an exception, or building a workbook
 * descriptor. Any state the commands read or change, such as the active workbook, lives in those
 * managers and in the Excel application reached through ConstantsExcel.Instance.
 */
using PowerUser;
using PowerUser.Model;
using PowerUser.Model.Enums;
using PowerUser.Model.Managers;
using PowerUser.Model.TabExplorer;
using PowerUser.Model.TaskPane;
using ZalbeVik.Model;
using ZalbeVik.Model.Enums;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Mekko;
using ZalbeVik.Model.Sankey;
using ZalbeVik.Model.Waterfall;
using ZalbeVik.Views;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using PuCommon.Views;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using ProgressManager = PuCommon.Model.ProgressManager;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Actions won't do separated things in excel or in PowerPoint
    /// Actions class is to manage shared item for both, what is different should be interfaces with empty implementation
    /// basically, the whole body is the same.... the only difference is if it is an item that has meaning only in excel or only in PowerPoint
    /// </summary>
    class ActionsExcel : PuCommon.Model.Notifications.Actions
    {
        #region Actions
        /// <summary>
        /// The copy and paste commands share the one WorkbookManager instance, and this class keeps
        /// nothing between the two calls.
        /// </summary>
        internal static void CopyChartDimensions()
        {
            WorkbookManager.Instance.CopyChartDimensions();
        }

        internal static void PasteChartDimensions()
        {
            WorkbookManager.Instance.PasteChartDimensions();
        }

        /// <summary>
        /// Each chart type has its own Excel manager singleton; the Tornado one is reached through
        /// its Tornado namespace.
        /// </summary>
        internal static void CreateMekkoChart()
        {
            MekkoManagerExcel.Instance.CreateChart();
        }

        internal static void CreateSankeyChart()
        {
            SankeyManagerExcel.Instance.CreateChart();
        }

        internal static void CreateWaterfallChart()
        {
            WaterfallManagerExcel.Instance.CreateChart();
        }
        internal static void CreateTornadoChart()
        {
            Tornado.TornadoManagerExcel.Instance.CreateChart();
        }

        /// <summary>
        /// The four scale formats pass isCurrency through unchanged, while the two percentage
        /// formats take no flag.
        /// </summary>
        internal static void FormatAsNumbers(bool isCurrency)
        {
            WorkbookManager.Instance.FormatAsNumbers(isCurrency);
        }

        internal static void FormatAsThousands(bool isCurrency)
        {
            WorkbookManager.Instance.FormatAsThousands(isCurrency);
        }

        internal static void FormatAsMillions(bool isCurrency)
        {
            WorkbookManager.Instance.FormatAsMillions(isCurrency);
        }

        internal static void FormatAsBillions(bool isCurrency)
        {
            WorkbookManager.Instance.FormatAsBillions(isCurrency);
        }

        internal static void FormatAsPercentagePoints()
        {
            WorkbookManager.Instance.FormatAsPercentagePoints();
        }

        internal static void FormatAsPercentageBasePoints()
        {
            WorkbookManager.Instance.FormatAsPercentageBasePoints();
        }

        /// <summary>
        /// format is handed to WorksheetManager as given and is not checked here, so an empty or
        /// invalid pattern reaches the manager as is.
        /// </summary>
        internal static void FormatDate(string format)
        {
            WorksheetManager.Instance.FormatDate(format);
        }

        internal static void VerticalBorders()
        {
            WorksheetManager.Instance.VerticalBorders();
        }

        internal static void HorizontalBorders()
        {
            WorksheetManager.Instance.HorizontalBorders();
        }

        internal static void AllBorders()
        {
            WorksheetManager.Instance.AllBorders();
        }

        internal static void PasteExactFormula()
        {
            WorksheetManager.Instance.PasteExactFormula();
        }

        internal static void Select(SelectType selectType)
        {
            WorksheetManager.Instance.Select(selectType);
        }

        internal static void ShowAllCells()
        {
            WorksheetManager.Instance.ShowAllCells();
        }

        internal static void CreateLinkedPicture()
        {
            WorksheetManager.Instance.CreateLinkedPicture();
        }

        internal static void DeleteEmptyCells()
        {
            WorksheetManager.Instance.DeleteEmptyCells();
        }

        internal static void CleanFormulas()
        {
            WorkbookManager.Instance.CleanFormulas();
        }

        internal static void CopyPasteVisibleCells()
        {
            WorksheetManager.Instance.CopyPasteVisibleCells();
        }

        internal static void UnPivotTable()
        {
            WorksheetManager.Instance.UnPivotTable();
        }

        /// <summary>
        /// The new visibility is stored first, then TryShowHide receives the negated flag: for
        /// isVisible true it gets false, and for false it gets true.
        /// </summary>
        internal static void TogglePointerVisibility(bool isVisible)
        {
            PointerHelper.TogglePointerVisibility(isVisible);
            PointerHelper.TryShowHide(!isVisible);
        }

        /// <summary>
        /// Toggle the autofit activation if activated = ture 
        /// </summary>
        internal static void ToggleAutoFitActivation(bool isActivated)
        {
            // TryAutoFit is called right after the switch is recorded, with null as its argument,
            // so it runs against the updated setting.
            AutoFitHelper.ToggleAutoFitActivation(isActivated);
            AutoFitHelper.TryAutoFit(null);

        }

        internal static void ToggleCalendarActivation(bool isActive)
        {
            CalendarHelper.ToggleCalendarActivation(isActive);
        }

        internal static void ChangeAbsoluteRelative()
        {
            WorksheetManager.Instance.ChangeAbsoluteRelative();
        }

        internal static void CalculateSelection()
        {
            // The recalculation is passed as a delegate, so ProgressManager runs it together with
            // the CALCULATE_SELECTION text.
            ProgressManager.Start(Translations.CALCULATE_SELECTION,
                WorksheetManager.Instance.CalculateSelection);
        }

        /// <summary>
        /// Open the advanced functions website page
        /// </summary>
        internal static void OpenAdvancedFunctions()
        {
            LogHelper.Information("Navigating to advanced functions website page");
            // Process.Start with a plain address lets the shell open it with the system's default
            // handler. The log entry is written first, so the attempt is recorded even if starting
            // fails.
            Process.Start(ConstantsExcel.ADVANCED_FUNCTIONS_URL);
        }

        internal static void EditDirectlyInCells()
        {
            WorkbookManager.Instance.EditDirectlyInCells();
        }

        internal static void SwapPositions()
        {
            WorksheetManager.Instance.SwapPositions();
        }

        public static void SwapFormat()
        {
            WorksheetManager.Instance.SwapFormat();
        }

        internal static void Find()
        {
            // A new view is built on every call, so no dialog state carries over from a previous
            // search.
            ExcelFindView findView = new ExcelFindView();
            DialogHelper.Instance.ShowAsOfficeDialog(findView);
        }

        internal static void OpenShortCuts()
        {
            ShortCutExcelView shotCutView = new ShortCutExcelView();
            DialogHelper.Instance.ShowAsOfficeDialog(shotCutView);
        }

        internal static void ToggleLibraryPane(bool isPressed, LibraryType libraryType)
        {
            // The try also covers the extension download, so Hide runs in the finally block even
            // when the download throws before Show is reached. The startup library is set before
            // the pane is toggled, so libraryType is already on PuExcelInserter when
            // ToggleTaskPaneVisibility runs.
            try
            {
                ExtensionManager.DownloadExtensionsIfNeeded();
                ProgressManager.Show(Translations.OPENING_LIBRARY);
                ViewModels.Library.PuExcelInserter.Instance.SetStartupLibrary(libraryType);
                TaskPaneManagerExcel.Instance.ToggleTaskPaneVisibility(TaskPaneEnum.Library, isPressed);
            }
            finally
            {
                ProgressManager.Hide();
            }
        }

        internal static void EditMapDesign()
        {
            // Any exception from the map editor is logged and swallowed, so the caller never sees
            // a failure and has no result to check.
            try
            {
                MapHelper.Instance.EditMapDesign();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

        }

        internal static void SendAsAttachment()
        {
            // Unlike CalculateSelection, this call passes a third argument, 0, to
            // ProgressManager.Start, and ProgressManager defines what it means.
            ProgressManager.Start(Translations.SEND_WORKBOOK_AS_ATTACHMENT, WorkbookManager.Instance.SendAsAttachment, 0);
        }

        public static void FlipVertically()
        {
            WorksheetManager.Instance.FlipVertically();
        }

        public static void FlipHorizontally()
        {
            WorksheetManager.Instance.FlipHorizontally();
        }

        public static void Transpose()
        {
            WorksheetManager.Instance.Transpose();
        }

        internal static void CenterAcrossSelection()
        {
            WorksheetManager.Instance.CenterAcrossSelection();
        }

        internal static void MergedCellsManager()
        {
            WorksheetManager.Instance.MergedCellsManager();
        }

        internal static void Concatenate()
        {
            WorksheetManager.Instance.Concatenate();
        }

        public static void AddCharacter()
        {
            WorksheetManager.Instance.AddCharacter();
        }

        public static void RemoveCharacter()
        {
            WorksheetManager.Instance.RemoveCharacter();
        }

        public static void LowerCase()
        {
            WorksheetManager.Instance.LowerCase();
        }

        public static void UpperCase()
        {
            WorksheetManager.Instance.UpperCase();
        }

        public static void ProperCase()
        {
            WorksheetManager.Instance.ProperCase();
        }

        public static void SentenceCase()
        {
            WorksheetManager.Instance.SentenceCase();
        }

        public static void ToggleCase()
        {
            WorksheetManager.Instance.ToggleCase();
        }

        internal static void SaveWorkbook()
        {
            // Only Name is filled, taken from the active workbook, and the Excel Application is
            // passed to PuWorkbookManager alongside this descriptor.
            PuWorkbook workbook = new PuWorkbook()
            {
                Name = ConstantsExcel.Instance.Application.ActiveWorkbook.Name
            };

            PuWorkbookManager.Instance.SaveWorkbook(workbook, ConstantsExcel.Instance.Application);
        }

        internal static void RenameWorkbook()
        {
            WorkbookManager.Instance.RenameWorkbook();
        }

        internal static void SetPassword()
        {
            // The view gets a fresh ExcelPasswordViewModel each time, so the dialog starts without
            // any earlier input.
            PasswordView passwordView = new PasswordView(new ViewModels.ExcelPasswordViewModel());
            DialogHelper.Instance.ShowAsOfficeDialog(passwordView);
        }

        internal static void RemovePassword()
        {
            // The active workbook's Password property is assigned string.Empty. A notification of
            // type SUCCESS is then queued, with the OTHER category cast to int.
            ConstantsExcel.Instance.Application.ActiveWorkbook.Password = string.Empty;
            PuCommon.Model.Notifications.NotificationManager.AddNotification(new PuCommon.Model.Notifications.Notification(Translations.NOTIFICATION_TEXT_THE_PASSWORD_HAS_BEEN_REMOVED, Translations.NOTIFICATION_TITLE_THE_PASSWORD_HAS_BEEN_REMOVED, PuCommon.Model.Enums.NotificationType.SUCCESS, (int)PowerUser.Model.Notifications.Type.OTHER));
        } 
    }
    #endregion
}
