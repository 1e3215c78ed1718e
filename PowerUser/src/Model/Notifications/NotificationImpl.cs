using PuCommon.Model.Notifications;

namespace PowerUser.Model.Notifications
{
    /// <summary>
    /// A tip shown in the rotating notifications: its text, an optional image (a custom UI image
    /// name) and what a click on it does.
    /// </summary>
    public abstract class NotificationImpl : Notification
    {
        protected NotificationImpl(string text, string title, string image, NotificationAction action)
            : base(text, title)
        {
            Image = image;
            Action = action;
        }

        public string Image { get; }

        public NotificationAction Action { get; }

        public abstract Type Type { get; }
    }

    public enum Type
    {
        HINT,
        BLOG,
        FREE_VERSION,
        OTHER
    }
}
