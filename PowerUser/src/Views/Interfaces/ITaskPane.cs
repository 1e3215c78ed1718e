namespace PowerUser.Views.Interfaces
{
    /// <summary>
    /// A task pane's view, which builds its view model each time the pane is shown.
    /// </summary>
    public interface ITaskPane
    {
        void Initialize();
    }
}
