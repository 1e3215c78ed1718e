/*
 * Defines an Excel context-menu button that shows only when exactly one selected shape has the
 * tornado chart's shape name and non-empty alternative text. Clicking it opens the tornado task
 * pane if the license is valid. Both the visibility check and the click action catch and log any
 * exception, and visibility falls back to hidden. The getter builds a new button on every read and
 * returns it through InitializeProperties.
 */
namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
    using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
    using PowerUser.Model.CustomUI.Artefacts;
    using PowerUser.Model.CustomUI.Interfaces.Support;
    using PuCommon.Model.Helpers;
    using PuCommon.Properties;
    using System;
    using System.Runtime.CompilerServices;
    using ZalbeVik.Model.Helpers;
    using ZalbeVik.Model.Tornado;
    using PowerUser.Model.Helpers;
    using PowerUser.Model.TaskPane;

    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        protected ContextMenuButton EditTornadoChart
        {
            get
            {
                ContextMenuButton menu = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_EDIT_TORNADO_CHART",
                    GetLabel = new Func<string>(() => Translations.EDIT_TORNADO_CHART),
                    GetVisible = new Func<bool>(() =>
                    {
                        // Each guard returns false as soon as one condition fails, so the button
                        // is visible only when all of them hold.
                        try
                        {
                            var selection = ConstantsExcel.Instance.Application.Selection;
                            if (selection == null)
                            {
                                return false;
                            }
                            if (selection.ShapeRange == null)
                            {
                                return false;
                            }
                            // A count of exactly one is required before the name is compared;
                            // selecting two shapes gives a count of 2 and hides the button.
                            if (selection.ShapeRange.Count != 1)
                            {
                                return false;
                            }
                            if (selection.ShapeRange.Name != TornadoManagerExcel.Instance.ChartShapeName)
                            {
                                return false;
                            }
                            // A shape with the matching name but empty alternative text still
                            // hides the button.
                            if (selection.ShapeRange.AlternativeText == "")
                            {
                                return false;
                            }
                            return true;
                        }
                        catch (Exception exception)
                        {
                            // Any exception while reading the selection is logged and treated as
                            // hidden, so it does not reach the menu callback.
                            LogHelper.Error(exception);
                            return false;
                        }
                    }),
                    GetImage = CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnCreateTornadoChart").GetImage,
                    OnAction = "OnButtonClicked",
                    ExecuteAction = new Action(() =>
                    {
                        try
                        {
                            // Without a valid license the pane is not opened; only a warning is
                            // logged.
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                TaskPaneManagerExcel.Instance.ShowTaskPane(TaskPaneEnum.Tornado);
                            }
                            else
                            {
                                LogHelper.Warning("This feature is only available in Premium version");
                            }
                        }
                        catch (Exception exception)
                        {
                            LogHelper.Error(exception);
                        }
                    })
                };
                // The configured button goes through InitializeProperties, and its result is what
                // callers receive.
                return InitializeProperties(menu);
            }
        }

    }
}
