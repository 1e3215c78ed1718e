using System.Collections.Generic;
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus.Controls;
using PowerUser.Model.Helpers;
using PuCommon.Model.Notifications;
using Xunit;

namespace ZalbeVik.Tests.PowerUser
{
    [Collection("CustomUi")]
    public class ActionManagerTests
    {
        [Fact]
        public void SharedLicenseButtonTellsTheLicenseStateAndOtherControlsRunTheirOwnAction()
        {
            var ran = false;
            _ = new ActionConstants(() => ran = true).Dicts;
            var notifications = new List<Notification>();
            void Listener(object sender, Notification n) => notifications.Add(n);
            NotificationManager.NotificationAdded += Listener;
            try
            {
                var actionManager = new TestActionManager();
                actionManager.OnButtonClick("btnAboutYourPowerUserLicense");
                Assert.False(ran);
                actionManager.OnButtonClick("TEST_BTN");
                Assert.True(ran);
            }
            finally
            {
                NotificationManager.NotificationAdded -= Listener;
            }

            // No licence was activated: the free version is reported.
            var notification = Assert.Single(notifications);
            Assert.Equal("You are using the free version.", notification.Message);
        }

        private class TestActionManager : OfficeActionManager
        {
        }

        private class ActionConstants : ContextMenusConstants
        {
            private readonly System.Action _action;

            public ActionConstants(System.Action action) => _action = action;

            protected override void InitializeDicts()
            {
                Dicts.Add(new Dictionary<string, ControlBase> { { "TEST_BTN", InitializeProperties(new ContextMenuButton { Id = "TEST_BTN", ExecuteAction = _action }) } });
            }
        }
    }
}
