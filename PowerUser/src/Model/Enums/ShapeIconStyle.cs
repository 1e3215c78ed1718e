/*
 * The styles are numbered from 1, so Style7 is 7, matching ICON_STYLES_COUNT.
 */
namespace PowerUser.Model.Enums
{
    public enum ShapeIconStyle
    {
        Style1 = 1,
        Style2,
        Style3,
        Style4,
        Style5,
        Style6,
        Style7
    }
}
