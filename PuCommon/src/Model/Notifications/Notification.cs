namespace PuCommon.Model.Notifications
{
    public class Notification
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
