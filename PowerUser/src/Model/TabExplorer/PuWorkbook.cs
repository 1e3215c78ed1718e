using System.Collections.Generic;

namespace PowerUser.Model.TabExplorer
{
    /// <summary>
    /// A workbook as the tab explorer and the file actions name it.
    /// </summary>
    public class PuWorkbook
    {
        public string Name { get; set; }
        public List<PuSheet> Sheets { get; } = new List<PuSheet>();
    }
}
