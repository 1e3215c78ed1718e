/*
 * The Office host applications that the model can name.
 */
namespace PowerUser.Model.Enums
{
    public enum OfficeApplication
    {
        Excel,
        PowerPoint,
        Word,
        Outlook
    }
}
