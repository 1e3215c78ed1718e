using System.Diagnostics;
using PuCommon.Model.Enums;
using PuCommon.Model.Notifications;

namespace PuCommon.Model.Helpers._Debug
{
    /// <summary>
    /// Messages meant for developers: shown as notifications in a debug build only, always logged.
    /// </summary>
    public static partial class DebugManager
    {
        public static void AddDebugNotification(string message)
        {
            LogHelper.Debug(message);
            AddNotificationInDebug(message);
        }

        [Conditional("DEBUG")]
        private static void AddNotificationInDebug(string message)
        {
            NotificationManager.AddNotification(new Notification(message, "Debug", NotificationType.Notification));
        }
    }
}
