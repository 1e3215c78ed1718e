using PuCommon.Model.Enums;
using PuCommon.Model.Notifications;

namespace PowerUser.Model
{
    /// <summary>
    /// A notification shown at the left of the window, away from the task panes on the right.
    /// </summary>
    public class LeftPositionNotification : Notification
    {
        public LeftPositionNotification(string text, string title) : base(text, title)
        {
        }

        public LeftPositionNotification(string text, string title, NotificationType type) : base(text, title, type)
        {
        }

        public LeftPositionNotification(string text, string title, NotificationType type, int seconds) : base(text, title, type, seconds)
        {
        }
    }
}
