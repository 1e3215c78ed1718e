namespace PowerUser.Model.CustomUI.Artefacts
{
    /// <summary>
    /// Fills the custom UI with the application's artefacts.
    /// </summary>
    public abstract class CustomUiCreator
    {
        public abstract void GetCustomUi(CustomUi customUi);
    }
}
