using System;

namespace PuCommon.Model.Notifications
{
    /// <summary>
    /// What happens when the user clicks a notification.
    /// </summary>
    public class NotificationAction
    {
        private readonly Action _action;

        public NotificationAction(Action action)
        {
            _action = action;
        }

        public void Execute()
        {
            _action?.Invoke();
        }
    }
}
