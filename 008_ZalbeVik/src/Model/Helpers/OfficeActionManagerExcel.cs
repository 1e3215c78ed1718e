/*
 * Routes Excel ribbon callbacks by control id. Clicks on buttons, gallery items and toggle buttons
 * are mapped to actions, and the ribbon's questions about whether a control is pressed, enabled,
 * visible or large are answered per id. The click handlers first strip the "FREE_VERSION_" prefix
 * from free-version-specific controls, then let the base class try the id, and only then fall
 * through to this class's own switch. Pressed state for the pane toggles is read from
 * TaskPaneManagerExcel's storage, a per-workbook map of panes keyed by pane kind. Enabled, visible
 * and size answers depend on a valid license and a debug flag that forces free-version behaviour.
 * Click handlers turn exceptions into error notifications, and IsPressed turns them into false.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.Helpers;
using PowerUser.Model.Server;
using PowerUser.Model.TaskPane;
using PowerUser.ViewModels.TaskPane;
using ZalbeVik.Model.Library.Icons;
using ZalbeVik.Model.TaskPanes;
using PuCommon.Model.Notifications;
using LicenseManager = PowerUser.Model.Helpers.LicenseManager;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Excel-specific ribbon dispatcher. It overrides the OfficeActionManager callbacks and reaches
    /// the shared handling through OnGalleryButtonClickBase and OnButtonClickBase before using its
    /// own cases.
    /// </summary>
    internal class OfficeActionManagerExcel : OfficeActionManager
    {
        #region GalleryButton Events

        /// <summary>
        /// Handles gallery items from the group, shape and free-form context menus. Each item's
        /// only effect is to set a style on the ShapeIconsManager singleton.
        /// </summary>
        public override void OnGalleryButtonClicked(string controlId)
        {
            try
            {
                // The control descriptor is looked up with the id exactly as received, prefix
                // included, so the free-version flag belongs to the prefixed entry.
                var control = CustomUiConstants.GetCustomUiControl(controlId);
                // The prefix is removed only when both conditions hold. A prefixed id whose
                // control is not marked free-version-specific keeps its prefix, so the base
                // handler and the switch see it unchanged.
                if (controlId.StartsWith("FREE_VERSION_") && control.IsFreeVersionSpecific)
                {
                    // Drops the 13-character prefix, so "FREE_VERSION_X" becomes "X" and free and
                    // pro buttons share the same cases below.
                    controlId = controlId.Substring("FREE_VERSION_".Length, controlId.Length - "FREE_VERSION_".Length);
                }

                // The base class gets the first look and returns true when it handled the id. A
                // case in this switch for an id the base already handles is therefore never
                // reached.
                if (OnGalleryButtonClickBase(controlId))
                    return;

                switch (controlId)
                {                 
                    //
                    // Icon style 1
                    //
                    case "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_1":
                    // The same style number from any of the three context menus leads to the same
                    // call; for example, ..._ITEM_1 from any menu sets Style1.
                    case "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_1":
                    case "CONTEXT_MENU_FREE_FORM_ICON_STYLE_ITEM_1":
                        ShapeIconsManager.Instance.UpdateStyle(PowerUser.Model.Enums.ShapeIconStyle.Style1);
                        break;
                    //
                    // Icon style 2
                    //
                    case "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_2":
                    case "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_2":
                    case "CONTEXT_MENU_FREE_FORM_ICON_STYLE_ITEM_2":
                        ShapeIconsManager.Instance.UpdateStyle(PowerUser.Model.Enums.ShapeIconStyle.Style2);
                        break;
                    //
                    // Icon style 3
                    //
                    case "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_3":
                    case "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_3":
                    case "CONTEXT_MENU_FREE_FORM_ICON_STYLE_ITEM_3":
                        ShapeIconsManager.Instance.UpdateStyle(PowerUser.Model.Enums.ShapeIconStyle.Style3);
                        break;
                    //
                    // Icon style 4
                    //
                    case "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_4":
                    case "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_4":
                    case "CONTEXT_MENU_FREE_FORM_ICON_STYLE_ITEM_4":
                        ShapeIconsManager.Instance.UpdateStyle(PowerUser.Model.Enums.ShapeIconStyle.Style4);
                        break;
                    //
                    // Icon style 5
                    //
                    case "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_5":
                    case "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_5":
                    case "CONTEXT_MENU_FREE_FORM_ICON_STYLE_ITEM_5":
                        ShapeIconsManager.Instance.UpdateStyle(PowerUser.Model.Enums.ShapeIconStyle.Style5);
                        break;
                    //
                    // Icon style 6
                    //
                    case "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_6":
                    case "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_6":
                    case "CONTEXT_MENU_FREE_FORM_ICON_STYLE_ITEM_6":
                        ShapeIconsManager.Instance.UpdateStyle(PowerUser.Model.Enums.ShapeIconStyle.Style6);
                        break;
                    //
                    // Icon style 7
                    //
                    case "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_7":
                    case "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_7":
                    case "CONTEXT_MENU_FREE_FORM_ICON_STYLE_ITEM_7":
                        ShapeIconsManager.Instance.UpdateStyle(PowerUser.Model.Enums.ShapeIconStyle.Style7);
                        break;
                    default:
                        // An unmatched id throws here, and the catch below turns it into an error
                        // notification instead of letting it escape to the ribbon caller.
                        throw new InvalidEnumArgumentException(string.Format(PuCommon.Properties.Translations.THIS_BUTTON_IS_NOT_KNOWN_COLON_X, controlId));
                }

            }
            catch (Exception ex)
            {
                // Every exception in this handler, including those from ShapeIconsManager, ends up
                // as an error notification.
                NotificationManager.AddErrorNotification(ex, true);
            }
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Runs a ribbon button's action in a fixed order: strip the free-version prefix, offer the
        /// id to the base handler, run the control's own ExecuteAction if it has one, and only then
        /// match the id in the switch.
        /// </summary>
        public override void OnButtonClick(string controlId)
        {
            try
            {
                var control = CustomUiConstants.GetCustomUiControl(controlId);
                if (controlId.StartsWith("FREE_VERSION_") && control.IsFreeVersionSpecific)
                {
                    controlId = controlId.Substring("FREE_VERSION_".Length, controlId.Length - "FREE_VERSION_".Length);
                }

                if (OnButtonClickBase(controlId))
                    return;

                // A descriptor that carries an ExecuteAction bypasses the switch, so such an id
                // never reaches its case below even if one exists.
                if (control.ExecuteAction != null)
                {
                    control.ExecuteAction();
                    return;
                }

                switch (controlId)
                {
                    //
                    // Home
                    //
                    case "btnFind":
                    // The "btnDefault..." ids are the default faces of split buttons; each runs
                    // the same action as one named item, here Find.
                    case "btnDefaultHelp":
                        ActionsExcel.Find();
                        break;
                    case "btnExcelShortcuts":
                        ActionsExcel.OpenShortCuts();
                        break;
                    case "btnInsertExcelTemplates":
                        // Passing true asks ToggleLibraryPane to show the library, and the enum
                        // picks which library opens, here Excel templates.
                        ActionsExcel.ToggleLibraryPane(true, PowerUser.Model.Enums.LibraryType.ExcelTemplates);
                        break;
                    case "btnInsertIcons":
                        ActionsExcel.ToggleLibraryPane(true, PowerUser.Model.Enums.LibraryType.Icons);
                        break;
                    case "btnInsertPictures":
                        ActionsExcel.ToggleLibraryPane(true, PowerUser.Model.Enums.LibraryType.Pictures);
                        break;
                    case "btnInsertCharts":
                        ActionsExcel.ToggleLibraryPane(true, PowerUser.Model.Enums.LibraryType.Charts);
                        break;
                    case "btnInsertMaps":
                        ActionsExcel.ToggleLibraryPane(true, PowerUser.Model.Enums.LibraryType.Maps);
                        break;
                    case "btnCopyChartDimensionsExcel":
                        ActionsExcel.CopyChartDimensions();
                        break;
                    case "btnPasteChartDimensionsExcel":
                        ActionsExcel.PasteChartDimensions();
                        break;
                    case "btnDefaultCharts":
                    // The default chart button opens the Mekko chart; IsPressed reports both ids
                    // from the same Mekko pane.
                    case "btnCreateMekkoChart":
                        ActionsExcel.CreateMekkoChart();
                        break;
                    case "btnCreateSankeyChart":
                        ActionsExcel.CreateSankeyChart();
                        break;
                    case "btnCreateWaterfallChart":
                        ActionsExcel.CreateWaterfallChart();
                        break;
                    case "btnCreateTornadoChart":
                        ActionsExcel.CreateTornadoChart();
                        break;
                    case "btnDefaultSwap":
                        // The default swap button and the swap positions button are the same
                        // action; format swapping has its own id.
                        ActionsExcel.SwapPositions();
                        break;
                    case "btnSwapFormat":
                        ActionsExcel.SwapFormat();
                        break;
                    case "btnTranspose":
                        ActionsExcel.Transpose();
                        break;
                    case "btnDefaultFlip":
                    case "btnFlipVertically":
                        ActionsExcel.FlipVertically();
                        break;
                    case "btnFlipHorizontally":
                        ActionsExcel.FlipHorizontally();
                        break;
                    case "btnCenterAcrossSelection":
                        ActionsExcel.CenterAcrossSelection();
                        break;
                    case "btnMergedCellsManager":
                        ActionsExcel.MergedCellsManager();
                        break;
                    case "btnConcatenate":
                        ActionsExcel.Concatenate();
                        break;
                    case "btnDefaultCharacters":
                    case "btnCharactersAdd":
                        // The default characters button adds characters; removing characters has
                        // its own id.
                        ActionsExcel.AddCharacter();
                        break;
                    case "btnCharactersRemove":
                        ActionsExcel.RemoveCharacter();
                        break;
                    case "btnDefaultCase":
                    case "btnCaseSentence":
                        // The default case button applies sentence case.
                        ActionsExcel.SentenceCase();
                        break;
                    case "btnCaseLower":
                        ActionsExcel.LowerCase();
                        break;
                    case "btnCaseUpper":
                        ActionsExcel.UpperCase();
                        break;
                    case "btnCaseProper":
                        ActionsExcel.ProperCase();
                        break;
                    case "btnToggleCase":
                        ActionsExcel.ToggleCase();
                        break;
                    case "btnDefaultFormatNumbers":
                    case "btnFormatAsNumbers":
                        // The bool argument selects the currency variant: false here for plain
                        // numbers, and true for the matching currency buttons further down, which
                        // call the same four methods.
                        ActionsExcel.FormatAsNumbers(false);
                        break;
                    case "btnFormatAsThousands":
                        ActionsExcel.FormatAsThousands(false);
                        break;
                    case "btnFormatAsMillions":
                        ActionsExcel.FormatAsMillions(false);
                        break;
                    case "btnFormatAsBillions":
                        ActionsExcel.FormatAsBillions(false);
                        break;
                    case "btnFormatAsPercentagePoints":
                        ActionsExcel.FormatAsPercentagePoints();
                        break;
                    case "btnFormatAsPercentageBasePoints":
                        ActionsExcel.FormatAsPercentageBasePoints();
                        break;
                    case "btnDefaultFormatCurrency":
                    case "btnFormatCurrency":
                        ActionsExcel.FormatAsNumbers(true);
                        break;
                    case "btnFormatCurrencyAsThousands":
                        ActionsExcel.FormatAsThousands(true);
                        break;
                    case "btnFormatCurrencyAsMillions":
                        ActionsExcel.FormatAsMillions(true);
                        break;
                    case "btnFormatCurrencyAsBillions":
                        ActionsExcel.FormatAsBillions(true);
                        break;
                    case "btnDefaultFormatDate":
                    case "btnFormatDateAsYyyyMmDd":
                        // The pattern uses the current culture's date separator; with "/" this
                        // becomes "yyyy/mm/dd". If CurrentInfo were null, the null-conditional
                        // yields null, which concatenates as empty, giving "yyyymmdd".
                        ActionsExcel.FormatDate("yyyy" + DateTimeFormatInfo.CurrentInfo?.DateSeparator + "mm" + DateTimeFormatInfo.CurrentInfo?.DateSeparator + "dd");
                        break;
                    case "btnFormatDateAsDdMmYyyy":
                        // Same construction as above with day first; with "." as separator the
                        // pattern is "dd.mm.yyyy".
                        ActionsExcel.FormatDate("dd" + DateTimeFormatInfo.CurrentInfo?.DateSeparator + "mm" + DateTimeFormatInfo.CurrentInfo?.DateSeparator + "yyyy");
                        break;
                    case "btnFormatDateAsMmDdYyyy":
                        ActionsExcel.FormatDate("mm" + DateTimeFormatInfo.CurrentInfo?.DateSeparator + "dd" + DateTimeFormatInfo.CurrentInfo?.DateSeparator + "yyyy");
                        break;
                    case "btnFormatDateAsLongDate":
                        // The long date pattern is fixed and does not use the culture separator.
                        ActionsExcel.FormatDate("dddd, mmmm dd, yyyy");
                        break;
                    case "btnVerticalBorders":
                        ActionsExcel.VerticalBorders();
                        break;
                    case "btnHorizontalBorders":
                        ActionsExcel.HorizontalBorders();
                        break;
                    case "btnAllBorders":
                        ActionsExcel.AllBorders();
                        break;
                    case "btnDefaultSelect":
                    case "btnSelectFillColor":
                        // One Select method covers all the selection buttons; the SelectType value
                        // decides which cell property it selects by, and the default select button
                        // uses fill colour.
                        ActionsExcel.Select(Enums.SelectType.FillColor);
                        break;
                    case "btnSelectTextColor":
                        ActionsExcel.Select(Enums.SelectType.TextColor);
                        break;
                    case "btnSelectBold":
                        ActionsExcel.Select(Enums.SelectType.Bold);
                        break;
                    case "btnSelectItalic":
                        ActionsExcel.Select(Enums.SelectType.Italic);
                        break;
                    case "btnSelectUnderline":
                        ActionsExcel.Select(Enums.SelectType.Underline);
                        break;
                    case "btnSelectVisible":
                        ActionsExcel.Select(Enums.SelectType.Visible);
                        break;
                    case "btnSelectMergedCells":
                        ActionsExcel.Select(Enums.SelectType.MergedCells);
                        break;
                    case "btnShowAllCells":
                        ActionsExcel.ShowAllCells();
                        break;
                    case "btnCreateLinkedPicture":
                        ActionsExcel.CreateLinkedPicture();
                        break;
                    case "btnDeleteEmptyCells":
                        ActionsExcel.DeleteEmptyCells();
                        break;
                    case "btnCleanFormulas":
                        ActionsExcel.CleanFormulas();
                        break;
                    case "btnCopyPasteVisibleCells":
                        ActionsExcel.CopyPasteVisibleCells();
                        break;
                    case "btnUnpivotTable":
                        ActionsExcel.UnPivotTable();
                        break;
                    case "btnChangeAbsoluteRelative":
                        ActionsExcel.ChangeAbsoluteRelative();
                        break;
                    case "btnCalculateSelection":
                        ActionsExcel.CalculateSelection();
                        break;
                    case "btnAdvancedFunctions":
                        ActionsExcel.OpenAdvancedFunctions();
                        break;
                    case "btnEditDirectlyInCells":
                        ActionsExcel.EditDirectlyInCells();
                        break;
                    case "btnPasteExactFormula":
                        ActionsExcel.PasteExactFormula();
                        break;
                    case "btnDefaultSaveAndSend":
                    case "btnFileSendAsAttachment":
                        // The default save-and-send button sends the workbook as an attachment.
                        ActionsExcel.SendAsAttachment();
                        break;
                    case "btnFileSaveWorkbook":
                        ActionsExcel.SaveWorkbook();
                        break;
                    case "btnRenameWorkbook":
                        ActionsExcel.RenameWorkbook();
                        break;
                    case "btnSetPassword":
                        ActionsExcel.SetPassword();
                        break;
                    case "btnRemovePassword":
                        ActionsExcel.RemovePassword();
                        break;
                    //
                    // Error
                    //
                    default:
                        // An id that no earlier step handled throws here, and the exception is
                        // reported through the catch below like any action failure.
                        throw new InvalidEnumArgumentException(string.Format(PuCommon.Properties.Translations.THIS_BUTTON_IS_NOT_KNOWN_COLON_X, controlId));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the descriptor lookup, the base handler, ExecuteAction or any
                // action all end here as a user-visible error notification.
                NotificationManager.AddErrorNotification(ex, true);
            }

        }

        /// <summary>
        /// Answers the ribbon's pressed-state query for toggle buttons. Every failure, including
        /// lookups that throw, yields false, and any id not listed is never pressed.
        /// </summary>
        public override bool IsPressed(string controlId)
        {
            try
            {
                // A protected workbook or slideshow state reports every toggle as unpressed before
                // any pane lookup is made.
                if (OfficeGlobals.Instance.PuOfficeApplication.IsProtectedOrInSlideShow)
                    return false;

                switch (controlId)
                {
                    case "btnEditDirectlyInCells":
                        // The result is inverted: the button reads as pressed while
                        // IsEditingDirectlyInCells() returns false.
                        return WorkbookManager.Instance.IsEditingDirectlyInCells() == false;
                    case "btnDefaultLibrary":
                        // Storage is two-level, from workbook to a map from TaskPaneEnum to pane.
                        // When the active workbook has no entry, taskPanes stays null and the
                        // button is unpressed.
                        TaskPaneManagerExcel.Instance.TaskPaneStorage.TryGetValue(ConstantsExcel.Instance.Application.ActiveWorkbook, out var taskPanes);
                        if (taskPanes == null)
                            return false;
                        taskPanes.TryGetValue(TaskPaneEnum.Library, out var _taskPane);
                        // Pressed only when the library pane exists, its control is not disposed,
                        // it is visible, and it belongs to the active workbook; any null along the
                        // chain makes a comparison fail and gives false.
                        return _taskPane?.ActiveTaskPane != null && !(_taskPane?.ActiveTaskPane.Control.IsDisposed ?? false ) && _taskPane?.ActiveTaskPane.Visible == true && _taskPane?.Workbook == ConstantsExcel.Instance.Application.ActiveWorkbook;
                    case "btnDefaultCharts":
                    case "btnCreateMekkoChart":
                        TaskPaneManagerExcel.Instance.TaskPaneStorage.TryGetValue(ConstantsExcel.Instance.Application.ActiveWorkbook, out var taskPanes2);
                        if (taskPanes2 == null)
                            return false;
                        taskPanes2.TryGetValue(TaskPaneEnum.Mekko, out var _taskPane2);
                        // Besides the checks used for the library, the pane must host a
                        // TaskPaneMekkoView, so a Mekko slot holding another view reads as
                        // unpressed. The Sankey, Waterfall and Tornado cases below repeat this
                        // with their own view types.
                        return _taskPane2?.WpfUserControl is ZalbeVik.Views.Charts.Mekko.TaskPaneMekkoView && _taskPane2?.ActiveTaskPane != null && !(_taskPane2?.ActiveTaskPane.Control.IsDisposed ?? false) && _taskPane2?.ActiveTaskPane.Visible == true && _taskPane2?.Workbook == ConstantsExcel.Instance.Application.ActiveWorkbook;
                    case "btnCreateSankeyChart":
                        TaskPaneManagerExcel.Instance.TaskPaneStorage.TryGetValue(ConstantsExcel.Instance.Application.ActiveWorkbook, out var taskPanes3);
                        if (taskPanes3 == null)
                            return false;
                        taskPanes3.TryGetValue(TaskPaneEnum.Sankey, out var _taskPane3);
                        return _taskPane3?.WpfUserControl is ZalbeVik.Views.Charts.Sankey.TaskPaneSankeyView && _taskPane3?.ActiveTaskPane != null && !(_taskPane3?.ActiveTaskPane.Control.IsDisposed ?? false) && _taskPane3?.ActiveTaskPane.Visible == true && _taskPane3?.Workbook == ConstantsExcel.Instance.Application.ActiveWorkbook;
                    case "btnCreateWaterfallChart":
                        TaskPaneManagerExcel.Instance.TaskPaneStorage.TryGetValue(ConstantsExcel.Instance.Application.ActiveWorkbook, out var taskPanes4);
                        if (taskPanes4 == null)
                            return false;
                        taskPanes4.TryGetValue(TaskPaneEnum.Waterfall, out var _taskPane4);
                        return _taskPane4?.WpfUserControl is ZalbeVik.Views.Charts.Waterfall.TaskPaneWaterfallView && _taskPane4?.ActiveTaskPane != null && !(_taskPane4?.ActiveTaskPane.Control.IsDisposed ?? false) && _taskPane4?.ActiveTaskPane.Visible == true && _taskPane4?.Workbook == ConstantsExcel.Instance.Application.ActiveWorkbook;
                    case "btnCreateTornadoChart":
                        TaskPaneManagerExcel.Instance.TaskPaneStorage.TryGetValue(ConstantsExcel.Instance.Application.ActiveWorkbook, out var taskPanes5);
                        if (taskPanes5 == null)
                            return false;
                        taskPanes5.TryGetValue(TaskPaneEnum.Tornado, out var _taskPane5);
                        return _taskPane5?.WpfUserControl is ZalbeVik.Views.Charts.Tornado.TaskPaneTornadoView && _taskPane5?.ActiveTaskPane != null && !(_taskPane5?.ActiveTaskPane.Control.IsDisposed ?? false) && _taskPane5?.ActiveTaskPane.Visible == true && _taskPane5?.Workbook == ConstantsExcel.Instance.Application.ActiveWorkbook;
                    case "btnTabExplorer":
                        // With no Tab Explorer stored for any workbook, the lookup below is
                        // skipped and the button is unpressed.
                        if (IsTabExplorerPresent() == false)
                            return false;
                        // First searches every stored workbook, not only the active one, for a
                        // TabExplorer pane with the expected title. If no entry matches, or an
                        // entry lacks a TabExplorer key, the exception is caught below and the
                        // result is false.
                        var explorerTaskPaneForActiveWorkbook = TaskPaneManagerExcel.Instance.TaskPaneStorage.First(tp => tp.Value[TaskPaneEnum.TabExplorer].Title == TaskPaneTabExplorerViewModel.TaskPaneTitle);
                        explorerTaskPaneForActiveWorkbook.Value.TryGetValue(TaskPaneEnum.TabExplorer, out TaskPaneObjectExcel _taskpaneExplorer);
                        // Visibility is judged on this pane alone, without comparing its workbook
                        // to the active workbook as the other panes do.
                        var explorerTaskPaneIsCurrentlyActive = _taskpaneExplorer?.ActiveTaskPane != null && !(_taskpaneExplorer?.ActiveTaskPane.Control.IsDisposed ?? false) && _taskpaneExplorer?.ActiveTaskPane.Visible == true;
                        if (explorerTaskPaneIsCurrentlyActive)
                        {
                            // When the explorer is visible, the query also calls
                            // ToggleTaskPaneVisibility with true, so answering the ribbon's
                            // question re-applies visibility every time it is asked.
                            TaskPaneManagerExcel.Instance.ToggleTaskPaneVisibility(TaskPaneEnum.TabExplorer, true);
                        }
                        return explorerTaskPaneIsCurrentlyActive;
                    case "btnPointerOnOff":
                        // The three on/off toggles simply mirror flags held by the user settings
                        // manager; OnToggleButtonClicked changes them through ActionsExcel.
                        return ConstantsExcel.Instance.UserSettingsManager.IsPointerActive;
                    case "btnAutoFitOnOff":
                        return ConstantsExcel.Instance.UserSettingsManager.IsAutoFitActive;
                    case "btnCalendarOnOff":
                        return ConstantsExcel.Instance.UserSettingsManager.IsCalendarActive;
                    //
                    // Not pressable
                    //
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                return false;

            }
        }

        /// <summary>
        /// Reports whether any workbook in the task pane storage holds a non-null TabExplorer
        /// entry; it stops at the first one found and returns false for empty storage.
        /// </summary>
        private static bool IsTabExplorerPresent()
        {
            var hasFoundAnyTabterExplorer = false;
            foreach (var storedTaskPane in TaskPaneManagerExcel.Instance.TaskPaneStorage)
            {
                storedTaskPane.Value.TryGetValue(TaskPaneEnum.TabExplorer, out var taskpaneExplorer);
                // A workbook without a TabExplorer entry, or with a null one, is skipped.
                if (taskpaneExplorer == null) continue;
                hasFoundAnyTabterExplorer = true;
                break;
            }
            if (hasFoundAnyTabterExplorer == false)
               return false;
            return true;
        }

        /// <summary>
        /// Answers the ribbon's enabled query. Everything is disabled while the workbook is
        /// protected, in slideshow, or when the application reports the ribbon cannot be enabled;
        /// otherwise only three context menu edit buttons depend on the license.
        /// </summary>
        public override bool GetEnabled(string controlId)
        {
            if (OfficeGlobals.Instance.PuOfficeApplication.IsProtectedOrInSlideShow || OfficeGlobals.Instance.PuOfficeApplication.CanRibbonBeEnabled == false)
                return false;

            // Pro status needs a valid license, and the debug flag can force free-version
            // behaviour even when one exists. The same expression is repeated in GetVisible and
            // GetSize.
            var isProVersion = LicenseManager.Instance.IsValidLicense && PuCommon.Model.Helpers.ConstantsForDebug.Instance.FOR_DEBUG_IS_FREE_VERSION == false;
            switch (controlId)
            {
                //
                // Home
                //
                case "btnEditDirectlyInCells":
                    return true;
                case "CONTEXT_MENU_BTN_EDIT_MEKKO_CHART":
                case "CONTEXT_MENU_BTN_EDIT_SANKEY_CHART":
                case "CONTEXT_MENU_BTN_EDIT_MAP":
                    // Editing Mekko, Sankey or map objects from the context menu is enabled only
                    // in the pro version.
                    return isProVersion;

                default:
                    // Any other id, known or not, is enabled.
                    return true;
            }
        }

        /// <summary>
        /// Handles toggle button clicks. Unlike the click handlers there is no try/catch, so an
        /// unknown id's exception propagates to the caller, and nothing happens while protected or
        /// in slideshow.
        /// </summary>
        public override void OnToggleButtonClicked(string controlId, bool isPressed)
        {
            if (OfficeGlobals.Instance.PuOfficeApplication.IsProtectedOrInSlideShow)
                return;

            switch (controlId)
            {
                //
                // Home
                //
                case "btnEditDirectlyInCells":
                    // Routed through OnButtonClick, which runs EditDirectlyInCells; the isPressed
                    // value is not passed on.
                    OnButtonClick(controlId);
                    break;
                case "btnDefaultLibrary":
                    // The new pressed state decides whether the library pane is shown or hidden,
                    // and this button always passes LibraryType.Maps.
                    ActionsExcel.ToggleLibraryPane(isPressed, PowerUser.Model.Enums.LibraryType.Maps);
                    break;
                case "btnTabExplorer":
                    // The Tab Explorer visibility follows the new pressed state directly through
                    // the task pane manager.
                    TaskPaneManagerExcel.Instance.ToggleTaskPaneVisibility(TaskPaneEnum.TabExplorer, isPressed);
                    break;
                case "btnPointerOnOff":
                    // The pointer, auto-fit and calendar toggles pass the pressed state to
                    // ActionsExcel; IsPressed reads them back from the user settings flags.
                    ActionsExcel.TogglePointerVisibility(isPressed);
                    break;
                case "btnAutoFitOnOff":
                    ActionsExcel.ToggleAutoFitActivation(isPressed);
                    break;
                case "btnCalendarOnOff":
                    ActionsExcel.ToggleCalendarActivation(isPressed);
                    break;

                //
                // Error
                //
                default:
                    // Thrown out of this method, since no catch surrounds the switch.
                    throw new InvalidEnumArgumentException(string.Format(PuCommon.Properties.Translations.THIS_BUTTON_IS_NOT_KNOWN_COLON_X, controlId));
            }
        }

        /// <summary>
        /// Answers the ribbon's visibility query. Listed help, formula, file, home and insert
        /// controls always show; template insertion depends on the server; free-version offers show
        /// only without pro; every other id shows only with pro.
        /// </summary>
        public override bool GetVisible(string controlId)
        {
            // Determine if pro/retail version installed
            var isProVersion = LicenseManager.Instance.IsValidLicense && PuCommon.Model.Helpers.ConstantsForDebug.Instance.FOR_DEBUG_IS_FREE_VERSION == false;
            switch (controlId)
            {
                //
                // Help
                //
                case "groupHelp":
                case "splitButtonInformation":
                case "btnAboutYourPowerUserLicense":
                case "btnRecommendPowerUser":
                case "splitButtonHelp":
                case "btnExcelShortcuts":
                case "btnUserGuide":
                case "btnYoutube":
                case "btnBlogs":
                //
                // Formulas
                //
                case "groupFormulas":
                case "btnAdvancedFunctions":
                //
                // File
                //
                case "groupFile":
                //
                // Home
                //
                case "btnTabExplorer":
                case "BtnSettings":
                //
                // Insert
                //
                case "groupInsert":
                case "splitButtonLibrary":
                case "btnDefaultLibrary":
                case "btnInsertIcons":
                case "btnInsertPictures":
                case "btnInsertCharts":
                case "btnInsertMaps":
                    // All the grouped case labels above fall through to this single return, so
                    // they are visible in both versions.
                    return true;
                case "btnInsertExcelTemplates":
                    // The templates button appears only when the server reports shared Excel
                    // template libraries.
                    return ServerManager.Instance.HasSharedExcelTemplatesLibraries;
                case "FREE_VERSION_groupRenewLicense":
                case "btnOurOffers":
                case "FREE_VERSION_btnInsertLicenseKey":
                    // These ids are matched with their "FREE_VERSION_" prefix intact, because
                    // nothing here strips it. They are visible only when the pro check fails.
                    return isProVersion == false;

                //
                // Not visible
                //
                default:
                    // Any control not listed is hidden in the free version, so a new control must
                    // be added above to be visible there.
                    return isProVersion;
            }
        }


        /// <summary>
        /// Answers the ribbon's size query; only the ids in the switch can be large, and every
        /// other id is regular.
        /// </summary>
        public override Microsoft.Office.Core.RibbonControlSize GetSize(string controlId)
        {
            var isProVersion = LicenseManager.Instance.IsValidLicense && PuCommon.Model.Helpers.ConstantsForDebug.Instance.FOR_DEBUG_IS_FREE_VERSION == false;
            switch (controlId)
            {
                //
                // Formulas
                //
                case "btnAdvancedFunctions":
                //
                // Home
                //
                case "btnTabExplorer":
                    // Size depends on the license: with pro these two buttons are regular, in the
                    // free version they are large.
                    return isProVersion ? Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular : Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
                //
                // Large
                //
                case "splitButtonCharts":
                case "btnReplaceColor":
                case "splitButtonLibrary":
                //
                // Blank version 
                //
                case "btnOurOffers":
                case "FREE_VERSION_btnInsertLicenseKey":
                    // These ids are always large regardless of license.
                    return Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            }

            // Reached by every id the switch does not return for, including unknown ones.
            return Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular;
        }
        #endregion

    }
}
