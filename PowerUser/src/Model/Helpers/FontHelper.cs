namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// Fonts of the Office application; each application gives its own.
    /// </summary>
    public abstract class FontHelper
    {
    }

    public abstract class OfficeFontHelper : FontHelper
    {
    }
}
