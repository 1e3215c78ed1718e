namespace PowerUser.Model.TabExplorer
{
    /// <summary>
    /// A sheet of a workbook as the tab explorer lists it.
    /// </summary>
    public class PuSheet
    {
        public PuWorkbook Workbook { get; set; }
        public string Name { get; set; }
    }
}
