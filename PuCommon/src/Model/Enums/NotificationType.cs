namespace PuCommon.Model.Enums
{
    /// <summary>
    /// The callers spell the kinds in several ways; each spelling is the same kind.
    /// </summary>
    public enum NotificationType
    {
        Info,
        Information = Info,
        INFO = Info,
        Success,
        SUCCESS = Success,
        Warning,
        WARNING = Warning,
        Error,
        ERROR = Error,
        Notification
    }
}
