/*
 * Holds the string ids of the context menus and icon-style galleries that the framework builds.
 * GetIconStyleItemId turns a gallery's id and a style number into the id of one of that gallery's
 * items.
 */
namespace PowerUser.Model.CustomUI.Artefacts.ContextMenus.Properties
{
    /// <summary>
    /// Ids of the context-menu controls that the framework builds itself.
    /// </summary>
    public class ContextMenuConstantsIds
    {
        public const string CONTEXT_MENUS = "contextMenus";
        public const string CONTEXT_MENU_SHAPE = "ContextMenuShape";
        public const string CONTEXT_MENU_OBJECTS_GROUP = "ContextMenuObjectsGroup";
        public const string CONTEXT_MENU_SHAPE_FREEFORM = "ContextMenuShapeFreeform";
        /// <summary>
        /// All three gallery ids end in "_UPDATE_ICON_STYLE", which GetIconStyleItemId replaces.
        /// For example, GROUP_UPDATE_ICON_STYLE with style 3 gives
        /// "CONTEXT_MENU_GROUP_ICON_STYLE_ITEM_3".
        /// </summary>
        public const string SHAPE_UPDATE_ICON_STYLE = "CONTEXT_MENU_SHAPE_UPDATE_ICON_STYLE";
        public const string GROUP_UPDATE_ICON_STYLE = "CONTEXT_MENU_GROUP_UPDATE_ICON_STYLE";
        public const string FREE_FORM_UPDATE_ICON_STYLE = "CONTEXT_MENU_FREE_FORM_UPDATE_ICON_STYLE";
        /// <summary>
        /// This is the same count as ShapeIconStyle, whose members run from Style1 to Style7.
        /// </summary>
        public const int ICON_STYLES_COUNT = 7;

        /// <summary>
        /// "CONTEXT_MENU_SHAPE_UPDATE_ICON_STYLE" gives "CONTEXT_MENU_SHAPE_ICON_STYLE_ITEM_n".
        /// </summary>
        public static string GetIconStyleItemId(string galleryId, int style) =>
            galleryId.Replace("_UPDATE_ICON_STYLE", "_ICON_STYLE_ITEM_") + style;
    }
}
