/*
 * Builds the context-menu button that opens the waterfall task pane. Its visibility check inspects
 * the live Excel selection through dynamic access: it shows the button only when exactly one shape
 * is selected, the shape is named with the waterfall manager's chart shape name, and its
 * alternative text is non-empty. Clicking shows the pane only under a valid license. Exceptions in
 * either callback are logged and never escape into the menu.
 */
using System;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PowerUser.Model.Helpers;
using PowerUser.Model.TaskPane;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Waterfall;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{

    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Main elements

        #endregion

        #region Organizational elements

        /// <summary>
        /// Each read of this property creates a new button and passes it through
        /// InitializeProperties before returning it.
        /// </summary>
        protected ContextMenuButton EditWaterfallChart { get {
                var c = new ContextMenuButton { Id = "CONTEXT_MENU_BTN_EDIT_WATERFALL_CHART",
                    GetLabel = () => Translations.EDIT_WATERFALL_CHART,
                    GetVisible = () =>
                    {
                        try
                        {
                            dynamic selection = ConstantsExcel.Instance.Application.Selection;

                            if (selection == null)
                                return false;

                            // A selection of several shapes, or one with no shape range, hides the
                            // button.
                            if (selection.ShapeRange == null || selection.ShapeRange.Count != 1)
                                return false;

                            if (selection.ShapeRange.Name != WaterfallManagerExcel.Instance.ChartShapeName)
                                return false;

                            // A shape with the right name but empty alternative text still hides
                            // the button.
                            if (selection.ShapeRange.AlternativeText == "")
                                return false;

                            return true;
                        }
                        catch (Exception ex)
                        {
                            // Any failure while probing the selection, such as a selection object
                            // lacking a ShapeRange member, is logged and hides the button.
                            LogHelper.Error(ex);
                            return false;
                        }
                        
                    },
                    GetImage = CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnCreateWaterfallChart").GetImage,
                    OnAction = nameof(OnButtonClicked),
                    ExecuteAction = () => { try {
                        // Without a valid license the pane stays closed and only a warning is
                        // logged.
                        if (LicenseManager.Instance.IsValidLicense)
                            TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.Waterfall);
                        else
                            LogHelper.Warning("This feature is only available in Premium version");
                    } catch (Exception e){LogHelper.Error(e);} }
                }; return InitializeProperties(c);
            }
        }
        #endregion
    }
}
