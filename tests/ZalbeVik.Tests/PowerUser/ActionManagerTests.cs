/*
 * Clicks the licence-information ribbon button through OfficeActionManagerExcel. A listener on
 * NotificationManager.NotificationAdded must then collect exactly one notification, reporting the
 * free version. The event is static, so the listener is removed in finally to keep it from
 * collecting during later tests.
 */
using System.Collections.Generic;
using PuCommon.Model.Notifications;
using Xunit;
using ZalbeVik.Model.CustomUI.Ribbon;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Tests.PowerUser
{
    /// <summary>
    /// Shares a collection with CustomUiTests, so xUnit runs these tests one after another rather
    /// than in parallel.
    /// </summary>
    [Collection("CustomUi")]
    public class ActionManagerTests
    {
        [Fact]
        public void SharedLicenseButtonTellsTheLicenseState()
        {
            // Registers the ribbon controls so the button id can be resolved.
            _ = new RibbonConstantsExcel().Dicts;
            var notifications = new List<Notification>();
            void Listener(object sender, Notification n) => notifications.Add(n);
            NotificationManager.NotificationAdded += Listener;
            try
            {
                new OfficeActionManagerExcel().OnButtonClick("btnAboutYourPowerUserLicense");
            }
            finally
            {
                NotificationManager.NotificationAdded -= Listener;
            }

            // No licence was activated: the free version is reported.
            var notification = Assert.Single(notifications);
            Assert.Equal("You are using the free version.", notification.Message);
        }
    }
}
