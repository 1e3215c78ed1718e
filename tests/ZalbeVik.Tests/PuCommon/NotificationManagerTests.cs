/*
 * Tests the static NotificationManager. A plain notification is raised to NotificationAdded
 * subscribers, while an error notification is always written to the log and raised only when
 * asked. The constructor points LogHelper at a unique log file and subscribes a handler that
 * collects received notifications into _received. Dispose unsubscribes and deletes the log. Tests
 * that set static paths share the "PuCommon files" collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PuCommon.Model.Enums;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using Xunit;

namespace ZalbeVik.Tests.PuCommon
{
    [Collection("PuCommon files")]
    public class NotificationManagerTests : IDisposable
    {
        private readonly List<Notification> _received = new List<Notification>();
        private readonly string _logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");

        public NotificationManagerTests()
        {
            LogHelper.LogFilePath = _logFile;
            NotificationManager.NotificationAdded += OnNotificationAdded;
        }

        public void Dispose()
        {
            // The event is static, so without this later tests' notifications would also be added
            // to this instance's list.
            NotificationManager.NotificationAdded -= OnNotificationAdded;
            File.Delete(_logFile);
        }

        private void OnNotificationAdded(object sender, Notification notification) => _received.Add(notification);

        [Fact]
        public void AddedNotificationReachesListeners()
        {
            // As 008's views raise it: text, title, kind and how long it stays.
            NotificationManager.AddNotification(new Notification("There are no merged cells", "Merged cells", NotificationType.Info, 7));

            // Assert.Single fails unless exactly one notification was raised.
            var notification = Assert.Single(_received);
            Assert.Equal("There are no merged cells", notification.Message);
            Assert.Equal("Merged cells", notification.Title);
            Assert.Equal(NotificationType.INFO, notification.Type);
            Assert.Equal(7, notification.DurationInSeconds);
        }

        [Fact]
        public void ErrorNotificationIsLoggedAndShownOnlyWhenAsked()
        {
            // Passing false only logs the error, while true also raises it. So the single
            // notification received is the shown one, yet the log holds both messages.
            NotificationManager.AddErrorNotification(new InvalidOperationException("hidden failure"), false);
            NotificationManager.AddErrorNotification(new InvalidOperationException("shown failure"), true);

            var notification = Assert.Single(_received);
            Assert.Equal("shown failure", notification.Message);
            Assert.Equal(NotificationType.Error, notification.Type);
            var log = File.ReadAllText(_logFile);
            Assert.Contains("hidden failure", log);
            Assert.Contains("shown failure", log);
        }
    }
}
