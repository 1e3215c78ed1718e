/*
 * Carries the title, text, kind and display time of a message that
 * NotificationManager.AddNotification logs and then passes to its NotificationAdded listeners.
 */
using PuCommon.Model.Enums;

namespace PuCommon.Model.Notifications
{
    public class Notification
    {
        public const int DEFAULT_DURATION_IN_SECONDS = 7;

        public string Title { get; set; }

        public string Message { get; set; }

        public NotificationType Type { get; set; } = NotificationType.Info;

        /// <summary>
        /// How long the notification stays on screen.
        /// </summary>
        public int DurationInSeconds { get; set; } = DEFAULT_DURATION_IN_SECONDS;

        public Notification()
        {
        }

        public Notification(string message, string title)
        {
            Message = message;
            Title = title;
        }

        /// <summary>
        /// Chains to the two-argument constructor, so the duration keeps its seven-second default.
        /// </summary>
        public Notification(string message, string title, NotificationType type) : this(message, title)
        {
            Type = type;
        }

        /// <summary>
        /// This is the only constructor that replaces the seven-second default duration.
        /// </summary>
        public Notification(string message, string title, NotificationType type, int durationInSeconds) : this(message, title, type)
        {
            DurationInSeconds = durationInSeconds;
        }
    }
}
