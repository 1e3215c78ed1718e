namespace PowerUser.Model.CustomUI.Interfaces
{
    /// <summary>
    /// Marks the Excel add-in's backstage constants.
    /// </summary>
    public interface IBackstageConstantExcel
    {
    }
}
