// Stand-in for the Windows API Code Pack taskbar (Microsoft.WindowsAPICodePack.Shell, not served):
// there is no Windows taskbar here, so the manager only keeps the progress state it is given.
namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Indeterminate = 0x1,
        Normal = 0x2,
        Error = 0x4,
        Paused = 0x8
    }

    public class TaskbarManager
    {
        public static bool IsPlatformSupported => true;

        public static TaskbarManager Instance { get; } = new TaskbarManager();

        public TaskbarProgressBarState ProgressState { get; private set; }

        public void SetProgressState(TaskbarProgressBarState state)
        {
            ProgressState = state;
        }
    }
}
