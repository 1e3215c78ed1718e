namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    /// <summary>
    /// Marks an exception thrown because the server answered with a warning.
    /// </summary>
    public interface IResponseWarningException
    {
    }
}
