/*
 * The library content kinds: ExcelTemplates plus the four ExtensionType kinds.
 */
namespace PowerUser.Model.Enums
{
    public enum LibraryType
    {
        ExcelTemplates,
        Icons,
        Pictures,
        Charts,
        Maps
    }
}
