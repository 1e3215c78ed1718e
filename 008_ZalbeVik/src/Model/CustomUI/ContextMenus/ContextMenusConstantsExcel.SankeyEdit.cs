/*
 * Defines the Excel context-menu button that opens the Sankey editor for a selected chart shape.
 * Its visibility check passes only when exactly one shape is selected, its name equals the Sankey
 * manager's chart shape name and its alternative text is not empty. Clicking shows the Sankey task
 * pane when the license is valid, and otherwise logs a warning. Exceptions in either path are
 * logged, and a failed visibility check hides the button.
 */
using System;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Sankey;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
     /// <summary>
     /// The class will contain all ribbon Menu properties
     /// </summary>
     internal partial class ContextMenusConstantsExcel : ContextMenusConstants
     {

          /// <summary>
          /// Each read of this property builds a new button, so the lambdas query the live
          /// selection every time they run rather than a captured one.
          /// </summary>
          protected ContextMenuButton EditSankeyChart
          {
               get
               {
                    var control = new ContextMenuButton
                    {
                         Id = "CONTEXT_MENU_BTN_EDIT_SANKEY_CHART",
						 GetLabel = () => PuCommon.Properties.Translations.EDIT_SANKEY_CHART,
						 GetVisible = () =>
                         {
                              try
                              {
                                   // The selection is re-read on every visibility query, so the
                                   // result follows the user's current choice in the workbook.
                                   var selection = ConstantsExcel.Instance.Application.Selection;

                                   if (selection == null)
                                   {
                                        return false;
                                   }

                                   // A selection without a shape range, such as plain cells,
                                   // cannot be a chart, so the button is hidden.
                                   if (selection.ShapeRange == null)
                                   {
                                        return false;  
                                   }

                                   // Two or more selected shapes, or none, hide the button because
                                   // the editor works on a single chart.
                                   if (selection.ShapeRange.Count != 1)
                                   {
                                        return false;
                                   }

                                   // All selection must be sankey chart
                                   if (selection.ShapeRange.Name != SankeyManagerExcel.Instance.ChartShapeName)
                                   {
                                        return false;
                                   }

                                   // All selection must be sankey chart
                                   if (selection.ShapeRange.AlternativeText == "")
                                   {
                                        return false;
                                   }

                                   // Reached only after all four checks pass.
                                   return true;

                              }
                              catch (Exception ex)
                              {

                                   // Any exception from the checks is logged and treated as not
                                   // visible, so a failing query hides the button instead of
                                   // breaking the menu.
                                   PuCommon.Model.Helpers.LogHelper.Error(ex);
                                   return false;
                              }
                         },
                         GetImage = CustomUiConstants.GetCustomUiControl<PowerUser.Model.CustomUI.Interfaces.Support.ISupportGetImage>("btnCreateSankeyChart").GetImage,
                         OnAction = "OnButtonClicked",
                         ExecuteAction = () =>
                              {
                                   try
                                   {
                                        
                                        // Unlicensed users get a logged warning and no task pane.
                                        if (PowerUser.Model.Helpers.LicenseManager.Instance.IsValidLicense)
                                        {
                                            // Show Taskpane
                                            TaskPaneManagerExcel.Instance.ShowTaskPane(PowerUser.Model.TaskPane.TaskPaneEnum.Sankey);
                                        }
                                        else
                                        {
                                            // Free version
                                            PuCommon.Model.Helpers.LogHelper.Warning("This feature is only available in Premium version"); 
                                        }

                                   }
                                   catch (Exception ex)
                                   {
                                        // Errors while opening the pane are logged and not
                                        // rethrown.
                                        PuCommon.Model.Helpers.LogHelper.Error(ex);
                                   }
                              }
                         
                    };
                    // The configured button goes through the shared initializer before it is
                    // returned.
                    return InitializeProperties(control);
               }
          }
     }
}
