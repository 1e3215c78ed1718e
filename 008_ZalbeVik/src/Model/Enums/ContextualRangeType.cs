namespace ZalbeVik.Model.Enums
{
    /// <summary>
    /// What opened a contextual range window: the automatic calendar on a date cell, or the cell
    /// context menu.
    /// </summary>
    public enum ContextualRangeType
    {
        Calendar,
        CalendarContextMenu
    }
}
