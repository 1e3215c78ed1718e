/*
 * Assembles context menus from controls already registered under their ids. Each icon-style helper
 * fetches a gallery by id and attaches its numbered items in order. It then adds the gallery to
 * the given menu. The ids must match those that ContextMenusConstants registered.
 */
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Properties;
using PowerUser.Model.CustomUI.Interfaces;

namespace PowerUser.Model.CustomUI.Artefacts.ContextMenus
{
    /// <summary>
    /// Builds the context-menu tree out of the registered controls.
    /// </summary>
    public abstract class ContextMenusCreator
    {
        protected ControlBase GetControlBase(string id) => CustomUiConstants.GetCustomUiControl(id);

        /// <summary>
        /// The cast throws InvalidCastException when the registered control has another type.
        /// </summary>
        protected T GetControlBase<T>(string id) where T : ControlBase => (T)GetControlBase(id);

        protected void CreateGalleryIconStyle(IControlContainer contextMenu) => AddIconStyle(contextMenu, ContextMenuConstantsIds.SHAPE_UPDATE_ICON_STYLE);

        protected void CreateContextMenuGroupIconsStyle(IControlContainer contextMenu) => AddIconStyle(contextMenu, ContextMenuConstantsIds.GROUP_UPDATE_ICON_STYLE);

        protected void CreateContextMenuFreeFormIconsStyle(IControlContainer contextMenu) => AddIconStyle(contextMenu, ContextMenuConstantsIds.FREE_FORM_UPDATE_ICON_STYLE);

        private void AddIconStyle(IControlContainer contextMenu, string galleryId)
        {
            var gallery = GetControlBase<ContextMenuGallery>(galleryId);
            // The loop walks the same 1 to ICON_STYLES_COUNT range as ContextMenusConstants, so
            // the items keep their numbered order.
            for (var style = 1; style <= ContextMenuConstantsIds.ICON_STYLES_COUNT; style++)
            {
                gallery.AddChildren(GetControlBase(ContextMenuConstantsIds.GetIconStyleItemId(galleryId, style)));
            }
            contextMenu.AddChildren(gallery);
        }
    }
}
