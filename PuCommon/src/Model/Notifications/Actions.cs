namespace PuCommon.Model.Notifications
{
    /// <summary>
    /// Base of the actions class of each Office application: the shared part of what a button,
    /// a menu or a notification can do.
    /// </summary>
    public abstract class Actions
    {
    }
}
