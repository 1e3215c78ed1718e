/*
 * Defines Excel context-menu entries for this partial class: a map-refresh button, two icon-style
 * galleries and a reference to Excel's built-in freeform-shape context menu. Each property builds
 * a new control object on every read and passes it through InitializeProperties. The refresh
 * button decides its visibility by inspecting the live Excel selection through late binding, and
 * its action hands off to MapHelper after a license check. Five dictionaries map string keys to
 * ControlBase entries, one per menu.
 */
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.Helpers;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Managers;
using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using ZalbeVik.Model.Enums;
using PuCommon.Model.Helpers;

namespace ZalbeVik.Model.CustomUI.ContextMenus
{
    internal partial class ContextMenusConstantsExcel : ContextMenusConstants
    {
        #region Parent Context Menus

        /// <summary>
        /// Expression-bodied, so a fresh button is built on each access; the lambdas read
        /// application state only when they are invoked.
        /// </summary>
        protected ContextMenuButton RefreshMaps =>
            InitializeProperties(
                new ContextMenuButton
                {
                    Id = "CONTEXT_MENU_BTN_REFRESH_MAPS",
                    GetLabel = () => PuCommon.Properties.Translations.REFRESH_MAPS,
                    GetVisible = () =>
                    {
                        // Any failure while probing the selection is logged and hides the button
                        // instead of escaping the callback, for example a runtime binder error
                        // when the selection has no ShapeRange member.
                        try
                        {
                            // Declared dynamic because Selection can be a cell range, a shape or
                            // another COM object, so its members are resolved at runtime.
                            dynamic selection = ConstantsExcel.Instance.Application.Selection;
                            if (selection == null)
                            {
                                return false;
                            }

                            if (selection.ShapeRange == null)
                            {
                                return false;
                            }

                            // Exactly one shape is required, so that Name and AlternativeText
                            // below refer to a single shape.
                            if (selection.ShapeRange.Count != 1)
                            {
                                return false;
                            }

                            if (selection.ShapeRange.Name != "POWER_USER_DATA_MAP")
                            {
                                return false;
                            }

                            // An empty alternative text hides the button even when the name
                            // matches. Visibility then also depends on MapHelper reporting
                            // existing maps.
                            if (selection.ShapeRange.AlternativeText == "")
                            {
                                return false;
                            }

                            return MapHelper.Instance.HasMaps();
                        }
                        catch (Exception e)
                        {
                            LogHelper.Error(e);
                            return false;
                        }
                    },
                    GetImage = () => "Refresh.png",
                    OnAction = "OnButtonClicked",
                    ExecuteAction = () =>
                    {
                        try
                        {
                            // Without a valid license, the click only logs a warning and nothing
                            // is refreshed.
                            if (LicenseManager.Instance.IsValidLicense)
                            {
                                MapHelper.Instance.RefreshMaps();
                            }
                            else
                            {
                                LogHelper.Warning("This feature is only available in Premium version");
                            }
                        }
                        catch (Exception e)
                        {
                            LogHelper.Error(e);
                        }
                    }
                });

        /// <summary>
        /// This gallery and the freeform one share GetUpdateIconStyle and the same HasShapeIcon
        /// predicate; they differ only by Id.
        /// </summary>
        protected override ContextMenuGallery GroupUpdateIconStyle => GetUpdateIconStyle(
            "CONTEXT_MENU_GROUP_UPDATE_ICON_STYLE", 
            ContextualShapesManager.Instance.HasShapeIcon);

        /// <summary>
        /// Context menu when right-clicking in the shape / image
        /// </summary>
        protected ContextMenuObject ContextMenuFreeForm => InitializeProperties(
            new ContextMenuObject
            {
                Id = "ContextMenuShapeFreeform",
                IsIdMso = true
            });

        protected override ContextMenuGallery FreeFormUpdateIconStyle => GetUpdateIconStyle(
            "CONTEXT_MENU_FREE_FORM_UPDATE_ICON_STYLE", 
            ContextualShapesManager.Instance.HasShapeIcon);
        #endregion

        #region Dictionaries
        /// <summary>
        /// Each menu has its own lookup from string keys to controls. Readonly fixes only the
        /// dictionary instance, so entries can still be added or removed.
        /// </summary>
        private readonly Dictionary<string, ControlBase> _dictContextMenusCells = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictContextMenusCellsLayout = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictContextMenusShape = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictContextMenusObjectsGroup = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictContextMenusFreeForm = new Dictionary<string, ControlBase>();
        #endregion
    }
}
