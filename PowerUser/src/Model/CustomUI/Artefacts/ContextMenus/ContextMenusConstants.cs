/*
 * Provides the context-menu control dictionaries: the contextMenus root is registered first, as
 * its own dictionary. Subclasses then call the icon-style helpers with the dictionary they are
 * filling. Each helper adds a gallery and its numbered style items under ids built by
 * ContextMenuConstantsIds. Each gallery's visibility callback returns false unless a subclass
 * overrides the gallery property with another callback.
 */
using System;
using System.Collections.Generic;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Properties;
using PowerUser.Model.CustomUI.Artefacts.Ribbon.Properties;

namespace PowerUser.Model.CustomUI.Artefacts.ContextMenus
{
    /// <summary>
    /// The context-menu controls. The application adds its menus in InitializeDicts; this base gives
    /// the contextMenus root and the icon-style galleries of the shape, group and free-form menus.
    /// </summary>
    public abstract class ContextMenusConstants : ArtefactConstants
    {
        /// <summary>
        /// The same callback name that ContextMenuButton uses as its default action.
        /// </summary>
        public const string OnButtonClicked = "OnButtonClicked";

        protected override void InitializeBaseDicts()
        {
            Dicts.Add(new Dictionary<string, ControlBase>
            {
                { ContextMenuConstantsIds.CONTEXT_MENUS, new ContextMenusObject { Id = ContextMenuConstantsIds.CONTEXT_MENUS } }
            });
        }

        protected virtual ContextMenuGallery ShapeUpdateIconStyle => GetUpdateIconStyle(ContextMenuConstantsIds.SHAPE_UPDATE_ICON_STYLE, () => false);
        protected virtual ContextMenuGallery GroupUpdateIconStyle => GetUpdateIconStyle(ContextMenuConstantsIds.GROUP_UPDATE_ICON_STYLE, () => false);
        protected virtual ContextMenuGallery FreeFormUpdateIconStyle => GetUpdateIconStyle(ContextMenuConstantsIds.FREE_FORM_UPDATE_ICON_STYLE, () => false);

        protected void InitializeIconsStyleContextMenuShape(Dictionary<string, ControlBase> dict) => AddIconStyle(dict, ShapeUpdateIconStyle);

        protected void InitializeIconsStyleContextMenuGroup(Dictionary<string, ControlBase> dict) => AddIconStyle(dict, GroupUpdateIconStyle);

        protected void InitializeIconsStyleContextMenuFreeForm(Dictionary<string, ControlBase> dict) => AddIconStyle(dict, FreeFormUpdateIconStyle);

        /// <summary>
        /// The gallery to restyle the selected icons, with one item per ShapeIconStyle.
        /// </summary>
        protected ContextMenuGallery GetUpdateIconStyle(string id, Func<bool> visible)
        {
            return InitializeProperties(new ContextMenuGallery
            {
                Id = id,
                GetLabel = RibbonConstantsLabels.updateIconStyle,
                GetImage = () => "ShapesInsertGallery.png",
                GetVisible = visible
            });
        }

        private void AddIconStyle(Dictionary<string, ControlBase> dict, ContextMenuGallery gallery)
        {
            // Dictionary.Add throws on a duplicate id, so each gallery can be added only once per
            // dictionary.
            dict.Add(gallery.Id, gallery);
            // Styles are numbered from 1 through ICON_STYLES_COUNT inclusive; ContextMenusCreator
            // rebuilds the same item ids with the same call.
            for (var style = 1; style <= ContextMenuConstantsIds.ICON_STYLES_COUNT; style++)
            {
                // Copying the loop variable gives each lambda its own number; a for-loop variable
                // is shared across iterations, so without the copy every label would show the
                // value the loop ends on.
                var number = style;
                var item = new ContextMenuGalleryItem
                {
                    Id = ContextMenuConstantsIds.GetIconStyleItemId(gallery.Id, style),
                    GetLabel = () => string.Format(RibbonConstantsLabels.iconStyle(), number),
                    GetImage = () => $"IconStyle{number}.png"
                };
                dict.Add(item.Id, item);
            }
        }
    }
}
