namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    /// <summary>
    /// Marks an exception thrown because no valid licence was found.
    /// </summary>
    public interface IUnlicensedException
    {
    }
}
