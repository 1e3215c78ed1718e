using PowerUser.Properties;

namespace PowerUser.ViewModels.TaskPane
{
    /// <summary>
    /// The tab explorer pane's model; the add-ins find the pane by its title.
    /// </summary>
    public class TaskPaneTabExplorerViewModel
    {
        public static string TaskPaneTitle => Resources.TAB_EXPLORER;
    }
}
