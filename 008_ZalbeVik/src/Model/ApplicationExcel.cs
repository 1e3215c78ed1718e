/*
 * Adapts the Excel interop Application object to the shared Office application base class, so
 * common add-in code can query Excel without touching interop types. Each Excel-specific constants
 * table, helper, manager and UI creator is built on first read and cached in a private field, so
 * each instance creates it at most once. Window geometry, version and visibility are read directly
 * from the wrapped Application, which must be assigned through Application_Excel before those
 * members are used. Workbook-count checks go through the ConstantsExcel singleton instead. The
 * rest of the class builds the hint, blog and free-version notification lists and decides when a
 * hint may be shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.Backstage;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;
using PowerUser.Model.Enums;
using PowerUser.Model.FeatureUsages;
using PowerUser.Model.Helpers;
using PowerUser.Model.Interfaces;
using PowerUser.Model.Notifications;
using ZalbeVik.Model.CustomUI;
using ZalbeVik.Model.CustomUI.Backstage;
using ZalbeVik.Model.CustomUI.ContextMenus;
using ZalbeVik.Model.CustomUI.Ribbon;
using ZalbeVik.Model.FeatureUsages;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Properties;
using Application = Microsoft.Office.Interop.Excel.Application;

// ReSharper disable CyclomaticComplexity

namespace ZalbeVik.Model {
  /// <summary>
  /// Excel implementation of the Office application abstraction. Most overrides either forward to
  /// the wrapped interop Application or lazily create an Excel-specific subclass of a shared type.
  /// The notification members supply Excel content only; choosing and displaying a notification
  /// happens outside this class.
  /// </summary>
  public class ApplicationExcel : PuOfficeApplication, IApplicationExcel {
    /// <summary>
    /// The wrapped Excel instance. It stays null until something assigns Application_Excel.
    /// IsInitialized reports exactly that. The geometry and version members below dereference it
    /// without a null check.
    /// </summary>
    private Application _application_Excel;

    /// <summary>
    /// Lazily created caches for the ribbon, backstage and context-menu constants and the custom UI
    /// creator. Each is filled by its property on first read and then reused for the life of this
    /// object.
    /// </summary>
    private RibbonConstants _myRibbonConstants;
    private BackstageConstants _backstageConstants;
    private ContextMenusConstants _myContextMenusConstants;
    private CustomUiCreator _customUiCreator;

    /// <summary>
    /// Lazily created caches for the font helper and the action, language and user-settings
    /// managers. Their properties return the base type but store the Excel-specific subclass here.
    /// </summary>
    private OfficeFontHelper _officeFontHelper;
    private OfficeActionManager _officeActionManager;
    private OfficeLanguageManager _officeLanguageManager;
    private UserSettingsManager _userSettingsManager;

    /// <summary>
    /// Caches for the two notification lists that are built once. Both stay null until their
    /// property is first read. Blog and UDF notifications have no cache field and are rebuilt on
    /// every read.
    /// </summary>
    private List<NotificationImpl> _hintNotifications;
    private List<NotificationImpl> _freeVersionNotifications;

    /// <summary>
    /// Plain accessor for the wrapped Excel instance. Nothing validates the assigned value. Setting
    /// it to null makes IsInitialized false again and makes the unguarded members throw.
    /// </summary>
    public Application Application_Excel {
      get => _application_Excel;
      set => _application_Excel = value;
    }

    /// <summary>
    /// Reads the workbook count through the ConstantsExcel singleton rather than the wrapped field.
    /// The answer therefore depends on whatever Application that singleton holds. It is true as
    /// soon as one or more workbooks are open.
    /// </summary>
    public override bool HasActiveOfficeObject =>
      ConstantsExcel.Instance.Application.Workbooks.Count != 0;

    /// <summary>
    /// Dereferences ActiveWorkbook directly, so it is only meaningful while a workbook is active.
    /// Callers should check HasActiveOfficeObject first. With no active workbook, this read fails
    /// instead of returning false.
    /// </summary>
    public override bool ActiveOfficeObjectHasWindows =>
      ConstantsExcel.Instance.Application.ActiveWorkbook.Windows.Count != 0;

    /// <summary>
    /// True once an Application has been assigned. Nothing here checks whether the underlying Excel
    /// process is still alive.
    /// </summary>
    public override bool IsInitialized => _application_Excel != null;

    /// <summary>
    /// The ??= operator assigns only while the field is null. The first read constructs
    /// RibbonConstantsExcel, and every later read returns that same object.
    /// </summary>
    public override RibbonConstants RibbonConstants =>
      _myRibbonConstants ??= new RibbonConstantsExcel();

    public override BackstageConstants BackstageConstants =>
      _backstageConstants ??= new BackstageConstantsExcel();

    /// <summary>
    /// Same lazy-once behaviour as the neighbouring properties, written with the longer ?? plus
    /// assignment form. If the field is null it is assigned a new ContextMenusConstantsExcel, and
    /// the assignment's value is returned.
    /// </summary>
    public override ContextMenusConstants ContextMenusConstants =>
      _myContextMenusConstants ?? (_myContextMenusConstants = new ContextMenusConstantsExcel());

    public override CustomUiCreator CustomUiCreator =>
      _customUiCreator ??= new CustomUiCreatorExcel();

    /// <summary>
    /// Stores the colour helper in _officeColorHelper with the same create-once pattern. That field
    /// is not declared among this class's own fields.
    /// </summary>
    public override ColorHelper ColorHelper => _officeColorHelper ??= new OfficeColorHelperExcel();

    public override FontHelper FontHelper => _officeFontHelper ??= new OfficeFontHelperExcel();

    public override ActionManager ActionManager =>
      _officeActionManager ??= new OfficeActionManagerExcel();

    public override LanguageManager LanguageManager =>
      _officeLanguageManager ??= new OfficeLanguageManagerExcel();

    public override UserSettingsManager UserSettingsManager =>
      _userSettingsManager ??= new UserSettingsManagerExcel();

    /// <summary>
    /// Fixed identifier the shared code can switch on. It never consults the wrapped instance.
    /// </summary>
    public override OfficeApplication OfficeApplication => OfficeApplication.Excel;

    /// <summary>
    /// Unlike the cached members above, this creates a new FeatureUsageKeysExcel on every read.
    /// Callers comparing instances by reference will never get a match.
    /// </summary>
    public override IFeatureUsageKeys FeatureUsageKeys => new FeatureUsageKeysExcel();

    /// <summary>
    /// Returns the process-wide EventsExcel singleton, so every ApplicationExcel object shares one
    /// event source.
    /// </summary>
    public override IOfficeEvents OfficeEvents => EventsExcel.Instance;

    /// <summary>
    /// Joins Excel's version string and build number with a dot. For example, Version "16.0" and
    /// Build 12345 give "16.0.12345". It needs an assigned Application.
    /// </summary>
    public override string Version =>
      Application_Excel.Version + "." + Application_Excel.Build.ToString();

    public override string Name => "Excel";

    /// <summary>
    /// Width, Height, Top and Left forward straight to the interop Application in Excel's own
    /// units. They are not guarded. Reading them before Application_Excel is set fails instead of
    /// returning a default.
    /// </summary>
    public override double Width => Application_Excel.Width;

    public override double Height => Application_Excel.Height;

    public override double Top => Application_Excel.Top;

    public override double Left => Application_Excel.Left;

    /// <summary>
    /// Maps Excel's window state onto the WPF enum. It covers normal, minimized and maximized. Any
    /// other XlWindowState value throws InvalidEnumArgumentException rather than falling back to a
    /// default.
    /// </summary>
    public override WindowState WindowState =>
      Application_Excel.WindowState switch {
        XlWindowState.xlNormal => System.Windows.WindowState.Normal,
        XlWindowState.xlMinimized => System.Windows.WindowState.Minimized,
        XlWindowState.xlMaximized => System.Windows.WindowState.Maximized,
        _ => throw new InvalidEnumArgumentException("This Window state is not known")
      };

    /// <summary>
    /// The catch-all turns every failure into 0. That includes an unassigned field, which raises a
    /// null reference inside the try, and a failed COM call. Callers must treat 0 as "no usable
    /// window handle".
    /// </summary>
    public override int Hwnd {
      get {
        try {
          return _application_Excel.Hwnd;
        } catch {
          return 0;
        }
      }
    }

    /// <summary>
    /// Uses the same catch-all pattern as Hwnd. Any exception, including an unassigned Application,
    /// reports the window as not visible.
    /// </summary>
    public override bool IsVisible {
      get {
        try {
          return _application_Excel.Visible;
        } catch {
          return false;
        }
      }
    }

    /// <summary>
    /// If the user has not asked for features to be greyed out without a document, the ribbon is
    /// always enabled. Otherwise it is enabled only while HasActiveOfficeObject reports an open
    /// workbook. Any exception is logged and disables the ribbon rather than propagating into
    /// ribbon callbacks.
    /// </summary>
    public override bool CanRibbonBeEnabled {
      get {
        try {
          if(!UserSettingsManagerPu.Instance.GreyOutFeaturesWhenNoActiveDocument) return true;
          return HasActiveOfficeObject;
        } catch(Exception e) {
          LogHelper.Error(e);
          return false;
        }
      }
    }

    /// <summary>
    /// Built once on first read and cached, so later reads return the same list object. Order is
    /// significant. The common notifications come first, then the Excel keyboard shortcut tips,
    /// then text-only feature tips, then feature tips bound to a ribbon button, and finally the UDF
    /// tips.
    /// </summary>
    protected override List<NotificationImpl> HintNotifications {
      get {
        if(_hintNotifications == null) {
          // Starts from the list GetCommonNotifications returns and appends Excel entries to that
          // same list object rather than to a copy.
          _hintNotifications = GetCommonNotifications();

          // Each shortcut hint pairs its translated text with the image of the "btnExcelShortcuts"
          // control. It also attaches an action that opens the shortcuts view. The control is
          // looked up and GetImage is invoked right here. The image is therefore captured once,
          // when the list is first built, and a lookup failure surfaces on this first read.
          _hintNotifications.Add(
            new HintNotification(
              Translations.HINT_NOTIFICATION_USE_THE_SPACE_BAR_TO_TICK_OR_UN_TICK_BOXES_IN_A_FILTER_S_LIST,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_F3_TO_VIEW_AND_INSERT_NAMED_RANGES_IN_A_FORMULA,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TYPE_SUCCESSIVELY_ALT_H_H_N_TO_REMOVE_THE_FILL_COLOR_IN_THE_SELECTED_CELLS,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TYPE_SUCCESSIVELY_ALT_H_B_N_TO_REMOVE_ALL_BORDERS_IN_THE_SELECTED_RANGE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_SUCCESSIVELY_ALT_H_B_A_TO_ADD_BORDERS_TO_ALL_SELECTED_CELLS,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TYPE_SUCCESSIVELY_ALT_H_B_S_TO_ADD_EXTERNAL_BORDERS_TO_THE_SELECTED_RANGE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TYPE_SUCCESSIVELY_ALT_H_B_T_TO_ADD_THICK_BORDERS_TO_THE_SELECTED_RANGE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_CTRL_SHIFT_TO_FORMAT_A_NUMBER_AS_PERCENTAGE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_OPEN_THE_FORMAT_DIALOG_BOX_WITH_CTRL_SHIFT_F,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_CTRL_R_TO_PASTE_OR_EXTEND_A_FORMULA_TO_THE_RIGHT,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_CTRL_D_TO_PASTE_OR_EXTEND_A_FORMULA_DOWN,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_WHEN_YOU_ARE_TYPING_THE_BEGINNING_OF_A_FORMULA_USE_TAB_TO_VALIDATE_THE_FORMULA_SUGGESTED_BY_EXCEL,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_YOU_CAN_ADD_BREAK_LINES_IN_YOUR_FORMULA_WITH_ALT_ENTER_USE_IT_TO_MAKE_YOUR_IF_FORMULAS_EASIER_TO_READ,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          // Same shape as the other shortcut hints, only wrapped differently. It repeats the
          // lookup of the shortcuts control and the image call for its own entry.
          _hintNotifications.Add(
            new HintNotification(Translations
                                  .HINT_NOTIFICATION_QUICKLY_SUM_THE_CELLS_ABOVE_BY_TYPING_ALT_AND,
                                 CustomUiConstants.
                                  GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                                     ISupportGetImage>("btnExcelShortcuts")
                                  .GetImage.Invoke(),
                                 new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_EXTEND_THE_SIZE_OF_THE_FORMULA_BAR_WITH_CTRL_SHIFT_U,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PRESS_CTRL_AND_THE_RIGHT_ARROW_KEY_TO_MOVE_TO_THE_VERY_RIGHT_OF_THE_RANGE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PRESS_SHIFT_AND_THE_RIGHT_ARROW_KEY_TO_SELECT_MULTIPLE_CELLS_TO_THE_RIGHT,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PRESS_CTRL_SHIFT_AND_THE_RIGHT_ARROW_KEY_TO_SELECT_ALL_CELLS_TO_THE_RIGHT,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_SELECT_THE_ENTIRE_CURRENT_ROW_WITH_SHIFT_SPACE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_SELECT_THE_ENTIRE_CURRENT_COLUMN_WITH_CTRL_SPACE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          // The translation key is only an identifier. The visible text is whatever the
          // Translations resource holds for the current UI culture.
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_F8_TO_ACTIVATE_THE_SELECTION_MODE_NOW_MOVING_WITH_THE_ARROW_KEYS_WILL_ADD_CELLS_TO_YOUR_SELECTION_PRESS_AGAIN_F8_TO_TURN_IT_OFF,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_CTRL_N_TO_CREATE_A_NEW_WORKBOOK,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_ADD_A_NEW_SHEET_TO_YOUR_WORKBOOK_BY_PRESSING_SHIFT_ALT_F1,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_RENAME_THE_ACTIVE_SHEET_WITH_ALT_H_O_R,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_DELETE_THE_ACTIVE_SHEET_WITH_ALT_H_D_S,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_ALT_H_V_V_TO_PASTE_AS_VALUES,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_ALT_H_V_F_TO_PASTE_AS_FORMULAS,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TYPE_CTRL_AND_TO_DELETE_THE_CURRENT_SELECTION,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_INSERT_NEW_CELLS_OR_ROWS_WITH_CTRL_AND,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_MERGE_AND_CENTER_CELLS_WITH_ALT_H_M_C,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_UNMERGE_CELLS_WITH_ALT_H_M_U,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_ADD_OR_REMOVE_A_FILTER_BY_PRESSING_SIMULTANEOUSLY_CTRL_SHIFT_L,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          // This entry and the next describe the same Alt plus Down Arrow key in two contexts,
          // filter headers and validation lists. Both open the same shortcuts view when clicked.
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_WHEN_YOUR_SELECTION_IS_THE_HEADER_ROW_OF_A_FILTERED_RANGE_PRESS_ALT_AND_THE_DOWN_ARROW_KEY_INSTEAD_OF_USING_THE_MOUSE_TO_CLICK_ON_THE_FILTER,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_SHOW_THE_CONTENT_OF_A_DATA_VALIDATION_LIST_BY_PRESSING_ALT_AND_THE_DOWN_ARROW_KEY,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TYPE_SUCCESSIVELY_ALT_N_T_TO_CREATE_A_TABLE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TYPE_SUCCESSIVELY_ALT_N_V_TO_CREATE_A_PIVOT_TABLE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PRESS_F12_TO_SAVE_YOUR_FILE_UNDER_A_DIFFERENT_NAME,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_REMEMBER_TO_REGULARLY_SAVE_YOUR_WORK_WITH_CTRL_S,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PRESS_F4_TO_REPEAT_THE_LAST_ACTION_YOU_DID,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_DON_T_WANT_TO_USE_YOUR_MOUSE_USE_SHIFT_F10_INSTEAD_OF_THE_RIGHT_CLICK,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_NAVIGATE_THROUGH_THE_DIFFERENT_SHEETS_WITH_CTRL_AND_NEXTPAGE_PREVIOUSPAGE,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PRESS_CTRL_SEMI_COLON_TO_INSERT_CURRENT_DATE_IN_A_CELL,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PRESS_CTRL_SHIFT_SEMI_COLON_TO_INSERT_CURRENT_TIME_IN_A_CELL,
              CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.
                ISupportGetImage>("btnExcelShortcuts").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.OpenShortCuts)));
          // From here the feature tips pass only text. They carry no image and no action, so
          // clicking them has nothing to run from this list.
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_OUR_COPY_PASTE_CHART_DIMENSIONS_FEATURE_TO_PERFECTLY_EQUALIZE_THE_SIZE_OF_TWO_CHARTS));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_NAME_YOUR_RANGES_OR_CELLS_TO_MAKE_YOUR_FORMULAS_EASIER_TO_UNDERSTAND_LOOK_FOR_DEFINE_NAME_IN_THE_DATA_TAB));
          // The formula in this key is part of the translated message and is displayed only.
          // Nothing here evaluates it or writes it into a sheet.
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_NEED_A_RANGE_WITH_A_VARIABLE_SIZE_NAME_IT_WITH_DEFINE_NAME_AND_ENTER_THIS_FORMULA_OFFSET_A1_COUNTA_A_COLON_A_COUNTA_1_COLON1_ALL_YOUR_REFERENCES_WILL_AUTOMATICALLY_ADJUST_TO_INTEGRATE_NEW_ROWS_OR_COLUMNS_IN_YOUR_DATA));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_IF_YOU_CREATE_DASHBOARDS_USE_SLICERS_WITH_PIVOT_CHARTS_IT_WILL_ALLOW_THE_USER_TO_CLICK_ON_A_SPECIFIC_YEAR_PRODUCT_OR_KPI_AND_SEE_THE_CHARTS_AUTOMATICALLY_ADJUST));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_PIVOT_CHARTS_ARE_MUCH_BETTER_THAN_REGULAR_CHARTS_THEY_CAN_BE_REFRESHED_LIKE_PIVOT_TABLES_TO_AUTOMATICALLY_ADJUST_TO_NEW_DATA));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_TEXT_TO_COLUMN_IN_THE_DATA_TAB_TO_SPLIT_YOUR_DATA_IN_DIFFERENT_COLUMNS_EVERY_TIME_THERE_IS_A_COMA_SPACE_OR_ANY_OTHER_SEPARATOR));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_DID_YOU_KNOW_THAT_POWER_USER_ALLOWS_YOU_TO_INSERT_SANKEY_CHARTS_IN_EXCEL_TRY_IT));
          // The translated message is a format string. The current culture's date separator is
          // substituted into its placeholder, so the displayed text follows the user's regional
          // settings at build time. Because the list is cached, a later culture change does not
          // update it.
          _hintNotifications.Add(
            new HintNotification(
              string.Format(
                Translations
                  .HINT_NOTIFICATION_CLICK_FORMAT_CURRENCY_TO_INSTANTLY_FORMAT_NUMBERS_AS_KX_OR_MX,
                DateTimeFormatInfo.CurrentInfo.DateSeparator)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_SELECT_ALL_CELLS_WITH_BLUE_FILL_OR_ALL_CELLS_IN_ITALIC_WITH_OUR_SELECT_CELLS_FEATURE));
          // From here each tip is tied to its own ribbon button. It shows that button's image,
          // looked up by control id, and clicking it runs the matching ActionsExcel command
          // directly. This is unlike the shortcut hints, which all open the same view.
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_CLICK_SHOW_ALL_CELLS_TO_UNHIDE_EVERY_ROW_AND_COLUMN_IN_THE_ACTIVE_SHEET,
              CustomUiConstants
               .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                  "btnShowAllCells").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.ShowAllCells)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TO_REMOVE_ALL_EMPTY_CELLS_IN_A_RANGE_CLICK_DELETE_EMPTY_CELLS,
              CustomUiConstants
               .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                  "btnDeleteEmptyCells").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.DeleteEmptyCells)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_USE_THE_MERGED_CELLS_MANAGER_TO_FIND_MERGED_CELLS_AND_UNMERGE_THEM_WITH_OR_WITHOUT_DUPLICATING_CONTENT,
              CustomUiConstants
               .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                  "btnMergedCellsManager").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.MergedCellsManager)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_SIMPLIFY_FORMULAS_IN_THE_ACTIVE_WORKSHEET_BY_REMOVING_REDUNDANCIES_CLICK_CLEAN_FORMULAS_AND_SHEET1A1_WILL_BE_REPLACED_BY_A1,
              CustomUiConstants
               .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                  "btnCleanFormulas").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.CleanFormulas)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_TURN_ABSOLUTE_REFERENCES_FORMULAS_INTO_RELATIVE_REFERENCES_FORMULAS_USING_THE_ABSOLUTE_RELATIVE_BUTTON,
              CustomUiConstants
               .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                  "btnChangeAbsoluteRelative").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.ChangeAbsoluteRelative)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_IF_YOUR_SPREADSHEET_TAKES_TOO_MUCH_TIME_TO_CALCULATE_USE_THE_CALCULATE_SELECTION_FEATURE_TO_CALCULATE_ONLY_THE_SELECTED_CELLS,
              CustomUiConstants
               .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                  "btnCalculateSelection").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.CalculateSelection)));
          _hintNotifications.Add(
            new HintNotification(
              Translations
                .HINT_NOTIFICATION_MEKKO_CHARTS_ARE_GREAT_TO_REPRESENT_THE_RELATIVE_MARKET_SHARES_OF_DIFFERENT_COMPANIES,
              CustomUiConstants
               .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                  "btnCreateMekkoChart").GetImage.Invoke(),
              new NotificationAction(ActionsExcel.CreateMekkoChart)));
          // Several more text-only tips follow. Like the earlier ones, they have no image or
          // action attached.
          _hintNotifications.Add(
            new HintNotification(Translations
                                  .HINT_NOTIFICATION_INSTANTLY_TRANSFORM_A_DOUBLE_ENTRY_TABLE_INTO_A_DATABASE_WITH_THE_UNPIVOT_BUTTON));
          _hintNotifications.Add(
            new HintNotification(Translations
                                  .HINT_NOTIFICATION_USE_COPY_PASTE_VISIBLE_CELLS_ONLY_TO_SAVE_TIME_WHEN_PASTING_FILTERED_DATA_FROM_ONE_COLUMN_TO_ANOTHER));
          _hintNotifications.Add(
            new HintNotification(Translations
                                  .HINT_NOTIFICATION_USE_CENTER_ACROSS_INSTEAD_OF_MERGE_CELLS_COLON_THE_RESULT_WILL_LOOK_EQUIVALENT_BUT_WITHOUT_THE_INCONVENIENT_OF_MERGED_CELLS));
          _hintNotifications.Add(
            new HintNotification(Translations
                                  .HINT_NOTIFICATION_USE_SWAP_POSITIONS_TO_SWAP_THE_POSITION_OF_RANGES_SHAPES_OR_CHARTS_ON_YOUR_WORKSHEET));
          _hintNotifications.Add(
            new HintNotification(Translations
                                  .HINT_NOTIFICATION_CREATE_DYNAMIC_PICTURES_OF_ANY_PART_OF_YOUR_SPREADSHEET_WITH_CREATE_LINKED_PICTURES));
          // This tip uses the settings button's image and runs the shared
          // OfficeActions.OpenUserSettings rather than an Excel-specific action. The control id
          // here is "BtnSettings", in this casing.
          _hintNotifications.Add(
            new HintNotification(Translations
                                  .HINT_NOTIFICATION_TIRED_OF_F1_OPENING_THE_HELP_MENU_YOU_CAN_DISABLE_THE_F1_SHORTCUT_FROM_YOUR_POWER_USER_SETTINGS,
                                 CustomUiConstants
                                  .GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>(
                                     "BtnSettings")
                                  .GetImage.Invoke(),
                                 new NotificationAction(OfficeActions.OpenUserSettings)));
          // The UDF tips are appended last. UdfNotifications builds a new list on each read, so
          // these entries are separate objects from those added to the free-version list.
          _hintNotifications.AddRange(UdfNotifications);
        }

        // Every read after the first returns the cached list, including any changes other code has
        // made to it since.
        return _hintNotifications;
      }
    }

    /// <summary>
    /// Builds a new list of text-only tips about the add-in's worksheet functions on every read,
    /// with no caching. HintNotifications and FreeVersionNotifications each read it once while
    /// filling their caches, so each gets its own copies.
    /// </summary>
    private List<NotificationImpl> UdfNotifications {
      get {
        // All entries are plain HintNotification objects with translated text only. None passes an
        // image or an action.
        var notifications = new List<NotificationImpl> {
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_DID_YOU_KNOW_THAT_POWER_USER_BRINGS_POWERFUL_NEW_FUNCTIONS_INTO_EXCEL_SAVE_TIME_WITH_SUMCOLOR_COUNTCOLOR_COUNTUNIQUE_COUNTVISIBLE_ISMERGED_HASFORMULAS_AND_A_LOT_MORE),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_COUNTCOLOR_FUNCTION_LETS_YOU_COUNT_THE_NUMBER_OF_CELLS_WITH_A_SPECIFIC_COLOR_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_SUMCOLOR_FUNCTION_LETS_YOU_SUM_CELLS_WITH_A_SPECIFIC_COLOR_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_LASTROWNUMBER_FUNCTION_WILL_GIVE_YOU_THE_NUMBER_OF_THAT_LAST_ROW_WITH_DATA_IN_YOUR_SHEET_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_LASTCOLUMNNUMBER_FUNCTION_WILL_GIVE_YOU_THE_NUMBER_OF_THAT_LAST_ROW_WITH_DATA_IN_YOUR_SHEET_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_ISMERGED_FUNCTION_LETS_YOU_CHECK_IF_A_CELL_IS_MERGED_OR_NOT_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_ISFORMULA_FUNCTION_LETS_YOU_CHECK_IF_A_CELL_CONTAINS_FORMULAS_OR_VALUES_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_SUMFROMALLSHEETS_FUNCTION_LETS_YOU_SUM_A_RANGE_FOR_ALL_SHEETS_IN_YOUR_WORKBOOK_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_USE_THE_VLOOKUP_MAX_AND_VLOOKUP_MIN_FUNCTIONS_TO_GET_THE_MAXIMUM_MINIMUM_OF_ALL_LOOKUP_RESULTS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_COUNTUNIQUE_FUNCTION_LETS_YOU_COUNT_THE_NUMBER_OF_UNIQUE_VALUES_IN_A_RANGE_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_THE_USEDRANGE_FUNCTION_WILL_GIVE_YOU_THE_ADDRESS_OF_THE_ENTIRE_RANGE_BEING_USED_IN_YOUR_SHEET_CLICK_THE_FUNCTIONS_SYMBOL_NEXT_TO_THE_FORMULA_BAR_TO_SEE_ALL_THE_POWER_USER_FUNCTIONS),
          new HintNotification(
            Translations
              .HINT_NOTIFICATION_YOU_CAN_CALCULATE_COMPOUND_ANNUAL_GROWTH_RATE_WITH_POWER_USER_S_CAGR_FUNCTION)
        };
        return notifications;
      }
    }

    /// <summary>
    /// Rebuilt on every read, with nothing cached. Each entry comes from BlogNotificationFactory,
    /// paired with an action that starts a web address through Process.Start. The lambdas defer
    /// that call, so nothing is opened until the action is invoked.
    /// </summary>
    protected override List<NotificationImpl> BlogNotifications {
      get {
        // Some addresses are fixed strings. Others join a fixed base with a translated path from
        // Translations. For those, the page opened follows the UI language's resource value at the
        // moment the action runs, because the lambda reads the translation then, not when the list
        // is built.
        var notifications = new List<NotificationImpl> {
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_READ_ABOUT_THE_EXCEL_FORMULA_ERROR_THAT_INITIATED_AUSTERITY_POLICIES_AFTER_THE_CRISIS,
            new NotificationAction(()
                                     => Process.Start(
                                        "https://www.spreadsheet-tips.example/#!The-Excel-formula-error-that-initiated-austerity-policies-after-the-crisis/biauv/57ac71d90cf2b496d76b6758"))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_GREAT_TIPS_ON_HOW_TO_BUILD_AN_IMPRESSIVE_EXCEL_DASHBOARD,
            new NotificationAction(()
                                     => Process.Start(
                                        "https://www.spreadsheet-tips.example/post/2016/10/17/How-to-create-impressive-Excel-dashboards"))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_HOW_TO_MAKE_YOUR_VLOOKUP_FUNCTION_RUN_HUNDRED_TIMES_FASTER_WITH_THE_DOUBLE_VLOOKUP_TRICK,
            new NotificationAction(() => Process.Start(
                                     "https://www.spreadsheet-tips.example/" +
                                     Translations
                                      .HINT_NOTIFICATION_URL_CLICK_HERE_TO_LEARN_HOW_TO_MAKE_YOUR_VLOOKUP_FUNCTION_RUN_HUNDRED_TIMES_FASTER_WITH_THE_DOUBLE_VLOOKUP_TRICK))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_HOW_TO_CREATE_DROP_DOWN_LISTS_IN_EXCEL,
            new NotificationAction(()
                                     => Process.Start("https://www.spreadsheet-tips.example/" +
                                        Translations
                                         .HINT_NOTIFICATION_URL_CLICK_HERE_TO_LEARN_HOW_TO_CREATE_DROP_DOWN_LISTS_IN_EXCEL))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_DID_YOU_KNOW_YOU_CAN_CREATE_CONDITIONAL_OR_VARIABLE_SIZE_DROP_DOWN_LISTS_CLICK_HERE_TO_LEARN_HOW,
            new NotificationAction(()
                                     => Process.Start("https://www.spreadsheet-tips.example/" +
                                        Translations
                                         .HINT_NOTIFICATION_URL_DID_YOU_KNOW_YOU_CAN_CREATE_CONDITIONAL_OR_VARIABLE_SIZE_DROP_DOWN_LISTS_CLICK_HERE_TO_LEARN_HOW))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_WHY_YOU_SHOULD_ABSOLUTELY_NAME_YOUR_RANGES_IN_EXCEL,
            new NotificationAction(() => Process.Start(
                                     "https://www.spreadsheet-tips.example/" +
                                     Translations
                                      .HINT_NOTIFICATION_URL_CLICK_HERE_TO_LEARN_WHY_YOU_SHOULD_ABSOLUTELY_NAME_YOUR_RANGES_IN_EXCEL))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_HOW_YOU_CAN_SPLIT_YOUR_DATA_INTO_MULTIPLE_COLUMNS_WITH_TEXT_TO_COLUMN,
            new NotificationAction(()
                                     => Process.Start(
                                        "https://www.spreadsheet-tips.example/post/2017/08/20/Excel-Text-to-Columns-how-to-split-data-into-multiple-columns"))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_12_REASONS_WHY_YOU_SHOULD_DEFINITELY_USE_EXCEL_TABLES_EVERY_TIME_YOU_CAN,
            new NotificationAction(()
                                     => Process.Start("https://www.spreadsheet-tips.example/" +
                                        Translations
                                         .HINT_NOTIFICATION_URL_CLICK_HERE_TO_LEARN_12_REASONS_WHY_YOU_SHOULD_DEFINITELY_USE_EXCEL_TABLES_EVERY_TIME_YOU_CAN))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_HOW_TO_CREATE_SIMPLE_OR_DYNAMIC_DROP_DOWN_LISTS_IN_EXCEL,
            new NotificationAction(()
                                     => Process.Start("https://www.spreadsheet-tips.example/" +
                                        Translations
                                         .HINT_NOTIFICATION_URL_CLICK_HERE_TO_LEARN_HOW_TO_CREATE_SIMPLE_OR_DYNAMIC_DROP_DOWN_LISTS_IN_EXCEL))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_FIND_OUT_HOW_YOU_CAN_CREATE_DYNAMIC_CHARTS_LINKED_TO_DROP_DOWN_LISTS,
            new NotificationAction(()
                                     => Process.Start("https://www.spreadsheet-tips.example/" +

                                        Translations
                                         .HINT_NOTIFICATION_URL_CLICK_HERE_TO_FIND_OUT_HOW_YOU_CAN_CREATE_DYNAMIC_CHARTS_LINKED_TO_DROP_DOWN_LISTS))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_HOW_TO_FREEZE_ROWS_OR_COLUMNS_WITH_EXCEL_PANES,
            new NotificationAction(()
                                     => Process.Start(
                                        "https://www.spreadsheet-tips.example/post/2018/08/24/How-to-freeze-rows-or-columns-with-panes-in-Excel"))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_HOW_YOU_CAN_FREEZE_ROWS_AND_COLUMNS_IN_EXCEL_WITH_FREEZE_PANES,
            new NotificationAction(()
                                     => Process.Start(
                                        "https://www.spreadsheet-tips.example/post/2018/08/24/How-to-freeze-rows-or-columns-with-panes-in-Excel"))),
          BlogNotificationFactory(
            string.Format(
              Translations
                .HINT_NOTIFICATION_XLOOKUP_JUST_KILLED_VLOOKUP_COLON_EVERYTHING_TO_KNOW_ABOUT_THIS_MAJOR_NEW_EXCEL_FUNCTIONXCLICK_HERE_TO_READ,
              Environment
               .NewLine),
            new NotificationAction(()
                                     => Process.Start("https://www.spreadsheet-tips.example/" +
                                        Translations
                                         .HINT_NOTIFICATION_URL_XLOOKUP_JUST_KILLED_VLOOKUP_COLON_EVERYTHING_TO_KNOW_ABOUT_THIS_MAJOR_NEW_EXCEL_FUNCTIONXCLICK_HERE_TO_READ))),
          BlogNotificationFactory(
            string.Format(
              Translations
                .HINT_NOTIFICATION_SOME_UNKNOWN_TIPS_THAT_SAVE_YOUR_TIME_IN_MICROSOFT_EXCELXCLICK_HERE_TO_READ,
              Environment
               .NewLine),
            new NotificationAction(()
                                     => Process.Start(
                                        "https://www.spreadsheet-tips.example/post/some-unknown-tips-that-save-your-time-in-microsoft-excel"))),
          BlogNotificationFactory(
            Translations
              .HINT_NOTIFICATION_CLICK_HERE_TO_LEARN_HOW_TO_USE_THE_NEW_TEXTSPLIT_TEXTBEFORE_AND_TEXTAFTER_FUNCTIONS_IN_EXCEL,
            new NotificationAction(()
                                     => Process.Start(
                                        "https://www.spreadsheet-tips.example/post/how-to-use-the-new-textsplit-textbefore-and-textafter-excel-functions")))
        };
        return notifications;
      }
    }

    /// <summary>
    /// Built once on first read and cached like HintNotifications, but ordered differently.
    /// Premium-feature prompts come first, then the UDF tips, then the common notifications last.
    /// </summary>
    protected override List<NotificationImpl> FreeVersionNotifications {
      get {
        if(_freeVersionNotifications == null) {
          // Every premium prompt shares one action, OfficeActions.GoToWebSite. The text alone
          // tells them apart.
          _freeVersionNotifications = new List<NotificationImpl> {
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_YOU_CAN_CREATE_MEKKO_CHARTS_WITH_THE_PREMIUM_VERSION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_EASILY_FORMAT_NUMBERS_CURRENCIES_AND_DATES_WITH_THE_PREMIUM_VERSION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_INSTANTLY_CREATE_VERTICAL_OR_HORIZONTAL_BORDERS_FOR_YOUR_TABLE_WITH_THE_PREMIUM_VERSION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_THE_PREMIUM_VERSION_ALLOWS_YOU_TO_REMOVE_ALL_BLANK_CELLS_FROM_YOUR_SELECTION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_FIND_ALL_MERGED_CELLS_IN_YOUR_WORKSHEET_WITH_THE_MERGED_CELLS_MANAGER_YOU_CAN_THEN_AUTOMATICALLY_UNMERGE_THEM_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_YOU_CAN_CLEAN_YOUR_FORMULAS_FROM_REDUNDANCIES_TO_MAKE_THEM_EASIER_TO_UNDERSTAND_WITH_THE_PREMIUM_VERSION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_THE_PREMIUM_VERSION_LETS_YOU_COPY_AND_PASTE_ONLY_VISIBLE_CELLS_FROM_YOUR_SELECTION_A_GREAT_TIME_SAVER_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_YOU_CAN_UNPIVOT_TABLES_WITH_THE_PREMIUM_VERSION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_IF_YOU_HAVE_A_LOT_OF_FORMULAS_YOU_CAN_SAVE_TIME_BY_CALCULATING_ONLY_THE_FORMULAS_IN_YOUR_SELECTION_WITH_THE_PREMIUM_VERSION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite)),
            new FreeVersionNotification(
              Translations
                .HINT_NOTIFICATION_YOU_CAN_SWAP_THE_CONTENT_OF_2_CELLS_WITH_THE_PREMIUM_VERSION_CLICK_HERE_TO_LEARN_MORE,
              new NotificationAction(OfficeActions.GoToWebSite))
          };

          // Adds a new set of UDF tips from the uncached property, distinct from the objects held
          // in the hint list.
          _freeVersionNotifications.AddRange(UdfNotifications);
          // Calls GetCommonNotifications again, here appending its result at the end. In
          // HintNotifications that result is used as the starting list instead.
          _freeVersionNotifications.AddRange(GetCommonNotifications());
        }

        // Later reads return the same cached list.
        return _freeVersionNotifications;
      }
    }

    /// <summary>
    /// The debug flag short-circuits everything and allows a hint on every check. Otherwise
    /// Helper.IsRandomOneOf(3) runs first. Because &amp;&amp; short-circuits, the user's
    /// CanShowHints setting is read only when that call returns true. Both must be true for a hint
    /// to be allowed.
    /// </summary>
    protected override bool CanShowHintNotification =>
      ConstantsForDebug.Instance.FOR_DEBUG_ALWAYS_GET_SERVER_NOTIF ||
      (Helper.IsRandomOneOf(3) && ConstantsExcel.Instance.UserSettingsManager.CanShowHints);
  }
}
