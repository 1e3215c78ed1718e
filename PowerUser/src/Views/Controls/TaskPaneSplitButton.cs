using System.Windows.Controls;

namespace PowerUser.Views.Controls
{
    /// <summary>
    /// A part of a task pane: a header, and the content under it.
    /// </summary>
    public class TaskPaneSplitButton : HeaderedContentControl
    {
    }
}
