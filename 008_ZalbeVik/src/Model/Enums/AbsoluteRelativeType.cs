namespace ZalbeVik.Model.Enums
{
    /// <summary>
    /// The reference style that "change absolute/relative" gives the selected formulas.
    /// </summary>
    public enum AbsoluteRelativeType
    {
        Absolute,
        Relative,
        RelativeRowAbsoluteColumn,
        RelativeColumnAbsoluteRow
    }
}
