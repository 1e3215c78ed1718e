/*
 * Builds an Excel context-menu button for editing a map design. Its visibility callback shows it
 * only when the selection is a single shape named POWER_USER_DATA_MAP with non-empty alternative
 * text. A click goes through OnButtonClicked to ExecuteAction, which calls
 * ActionsExcel.EditMapDesign. Errors in either callback are logged, not rethrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.CustomUI.Interfaces.Support;
using ZalbeVik.Model.Helpers;
using PuCommon.Model.Helpers;
using PuCommon.Properties;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    /// <summary>
    /// Contains the contextMeuns of the Excel addIn
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Custom Ui Artefacts

        /// <summary>
        /// Gets the edit map.
        /// </summary>
        protected ContextMenuButton EditMap
        {
            get
            {
                // Each read of the property creates a new button and returns what
                // InitializeProperties yields for it.
                var editMap = new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_EDIT_MAP",
                    GetLabel = () => Translations.EDIT_MAP_DESIGN,
                    GetVisible = () =>
                    {
                        try
                        {
                            // The selection is read dynamically because its type depends on what
                            // is selected; if a selection lacks ShapeRange, the exception is
                            // caught and the button stays hidden.
                            dynamic selection = ConstantsExcel.Instance.Application.Selection;
                            if (selection == null) return false;
                            if (selection.ShapeRange == null) return false;
                            // Multi-shape selections are rejected, so the action applies to
                            // exactly one map.
                            if (selection.ShapeRange.Count != 1) return false;
                            if (selection.ShapeRange.Name != "POWER_USER_DATA_MAP") return false;
                            if (selection.ShapeRange.AlternativeText == "") return false;
                            return true;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                            return false;
                        }
                    },
                    GetImage = CustomUiConstants.GetCustomUiControl<ISupportGetImage>("btnInsertMaps").GetImage,
                    OnAction = "OnButtonClicked",
                    ExecuteAction = () =>
                    {
                        try
                        {
                            ActionsExcel.EditMapDesign();
                        }
                        catch (Exception ex)
                        {
                            // Swallowing the error keeps a failed edit from propagating out of the
                            // button action.
                            LogHelper.Error(ex);
                        }
                    }
                };
                return InitializeProperties(editMap);
            }
        }

        #endregion
    }
}
