/*
 * Builds the Excel context-menu button that opens the Mekko task pane when a Mekko chart shape is
 * selected. Each read of the property creates a new button. Its visibility callback inspects the
 * current Excel selection each time it is called, and its action callback checks the license
 * before showing the pane. Both callbacks log any exception and swallow it. The finished object
 * goes through InitializeProperties before it is returned.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.CustomUI.Interfaces.Support;
using PowerUser.Model.Helpers;
using PowerUser.Model.TaskPane;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Mekko;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region CONTEXT_MENU


        /// <summary>
        /// Returns a newly built ContextMenuButton on every get rather than a cached instance.
        /// </summary>
        protected ContextMenuButton EditMekkoChart
        {
            get
            {
                // Use string format to identify buttons for clicks
                const string eventFormat = "OnButtonClicked";

                var obj = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_EDIT_MEKKO_CHART",
                    GetLabel = () => Translations.EDIT_MEKKO_CHART,
                    GetVisible = () =>
                    {
                        try
                        {
                            // The selection is read through dynamic, so if it has no ShapeRange
                            // member the access throws at runtime and the catch hides the button.
                            dynamic selection = ConstantsExcel.Instance.Application.Selection;
                            if (selection == null)
                            {
                                return false;
                            }

                            if (selection.ShapeRange == null)
                            {
                                return false;
                            }
                            var count = selection.ShapeRange.Count;
                            // Exactly one shape must be selected; zero or several shapes hide the
                            // button.
                            if (count != 1)
                            {
                                return false;
                            }

                            var name = selection.ShapeRange.Name;
                            // The shape's name must match the chart shape name held by
                            // MekkoManagerExcel.
                            if (name != MekkoManagerExcel.Instance.ChartShapeName)
                            {
                                return false;
                            }

                            // An empty alternative text hides the button, so a matching name alone
                            // is not enough.
                            bool hasAlternativeText = selection.ShapeRange.AlternativeText != "";
                            if (false == hasAlternativeText)
                            {
                                return false;
                            }

                            return true;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                            // Any failure hides the button instead of letting the exception escape
                            // the menu callback.
                            return false;
                        }
                    },
                    GetImage = CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnCreateMekkoChart").GetImage,
                    OnAction = eventFormat,
                    ExecuteAction = () =>
                    {
                        try
                        {
                            // Without a valid license, only a warning is logged and no pane opens.
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.Mekko);
                            }
                            else
                            {
                                LogHelper.Warning("This feature is only available in Premium version");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                    }
                };
                // Called after every callback is assigned, so it receives the fully configured
                // button.
                InitializeProperties(obj);
                return obj;
            }
        }
        #endregion

    }
}
