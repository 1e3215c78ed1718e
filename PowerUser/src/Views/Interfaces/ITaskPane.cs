namespace PowerUser.Views.Interfaces
{
    /// <summary>
    /// The content of a task pane, loaded each time the pane is shown.
    /// </summary>
    public interface ITaskPane
    {
        void Initialize();
    }
}
