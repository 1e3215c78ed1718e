namespace ZalbeVik.Model.Enums
{
    /// <summary>
    /// The format that "select by format" matches against the active cell.
    /// </summary>
    public enum SelectType
    {
        FillColor,
        TextColor,
        Bold,
        Italic,
        Underline,
        Visible,
        MergedCells
    }
}
