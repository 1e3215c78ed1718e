using System;
using PuCommon.Model.Enums;
using PuCommon.Model.Helpers;

namespace PuCommon.Model.Notifications
{
    /// <summary>
    /// Hands each notification to the listeners of NotificationAdded, which show it.
    /// </summary>
    public static partial class NotificationManager
    {
        public static event EventHandler<Notification> NotificationAdded;

        public static void AddNotification(Notification notification)
        {
            LogHelper.Information($"Notification: {notification.Title} - {notification.Message}");
            NotificationAdded?.Invoke(null, notification);
        }

        /// <summary>
        /// Logs the exception and, when asked, tells the user about it.
        /// </summary>
        public static void AddErrorNotification(Exception exception, bool showToUser)
        {
            LogHelper.Error(exception);
            if (showToUser)
            {
                AddNotification(new Notification(exception.Message, exception.GetType().Name, NotificationType.Error));
            }
        }
    }
}
