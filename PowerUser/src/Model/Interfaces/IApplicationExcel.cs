namespace PowerUser.Model.Interfaces
{
    /// <summary>
    /// Marks the Excel application model.
    /// </summary>
    public interface IApplicationExcel
    {
    }
}
