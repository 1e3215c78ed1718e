namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// The language of the Office application, which the add-in's texts follow.
    /// </summary>
    public abstract class LanguageManager
    {
    }

    public abstract class OfficeLanguageManager : LanguageManager
    {
    }
}
