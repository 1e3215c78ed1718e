namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    /// <summary>
    /// Columns of the shell's details view, by their index (Windows 10).
    /// </summary>
    public enum ShellFileProperty
    {
        Authors = 20
    }
}
