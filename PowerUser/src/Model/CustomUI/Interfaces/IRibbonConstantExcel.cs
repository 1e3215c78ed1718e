namespace PowerUser.Model.CustomUI.Interfaces
{
    /// <summary>
    /// Marks the Excel add-in's ribbon constants.
    /// </summary>
    public interface IRibbonConstantExcel
    {
    }
}
