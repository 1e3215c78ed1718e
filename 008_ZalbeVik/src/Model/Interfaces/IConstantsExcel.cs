using Microsoft.Office.Interop.Excel;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.Model.Interfaces
{
    /// <summary>
    /// The Excel application, its active sheet and the Excel helpers, as ConstantsExcel hands them out.
    /// </summary>
    interface IConstantsExcel
    {
        Application Application { get; }
        Worksheet ActiveSheet { get; }
        UserSettingsManagerExcel UserSettingsManager { get; }
        OfficeColorHelperExcel ColorHelper { get; }
        OfficeFontHelperExcel FontHelper { get; }
    }
}
