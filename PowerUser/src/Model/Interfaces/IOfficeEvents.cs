namespace PowerUser.Model.Interfaces
{
    /// <summary>
    /// The Office application's events that the add-in listens to.
    /// </summary>
    public interface IOfficeEvents
    {
    }
}
