using System.Reflection;
using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers;
using ZalbeVik.Model.Interfaces;

namespace ZalbeVik.Tests.Model
{
    /// <summary>
    /// Puts the Excel stand-in behind ConstantsExcel.Instance (its own interface-typed singleton),
    /// since ApplicationExcel, which it reads otherwise, does not load under Mono.
    /// </summary>
    internal class ExcelFixture : IConstantsExcel
    {
        public Application Application { get; } = new Application();
        public Worksheet ActiveSheet => (Worksheet)Application.ActiveWorkbook.ActiveSheet;
        public UserSettingsManagerExcel UserSettingsManager { get; set; }
        public OfficeColorHelperExcel ColorHelper { get; } = new OfficeColorHelperExcel();
        public OfficeFontHelperExcel FontHelper => null;

        public ExcelFixture()
        {
            Application.Workbooks.Add();
            typeof(ConstantsExcel).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, this);
        }

        public Range this[string address] => ActiveSheet.Range[address];

        /// <summary>
        /// Writes the rows, from A1, and selects the given range.
        /// </summary>
        public ExcelFixture With(string selection, params object[][] rows)
        {
            for (var r = 0; r < rows.Length; r++)
                for (var c = 0; c < rows[r].Length; c++)
                    ((Range)ActiveSheet.Cells[r + 1, c + 1]).Value = rows[r][c];
            this[selection].Select();
            return this;
        }
    }
}
