namespace ZalbeVik.Model.Enums
{
    /// <summary>
    /// Where the cells move to fill the deleted empty cells.
    /// </summary>
    public enum DeleteDirection
    {
        Top,
        Left
    }
}
