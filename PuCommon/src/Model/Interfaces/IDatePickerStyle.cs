namespace PuCommon.Model.Interfaces
{
    /// <summary>
    /// Marks a view model shown with the date picker style.
    /// </summary>
    public interface IDatePickerStyle
    {
    }
}
