namespace PuCommon.Model.Enums
{
    /// <summary>
    /// Log levels, from the most to the least verbose.
    /// </summary>
    public enum LogType
    {
        DEBUG,
        INFORMATION,
        WARNING,
        ERROR
    }
}
