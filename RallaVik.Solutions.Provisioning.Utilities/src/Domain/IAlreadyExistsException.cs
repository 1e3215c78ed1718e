namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    /// <summary>
    /// Marks an exception thrown because the component to create already exists.
    /// </summary>
    public interface IAlreadyExistsException
    {
    }
}
