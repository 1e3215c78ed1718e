/*
 * Open-dialog filter listing the same extensions that Helper.HasExcelExtension accepts.
 */
namespace PuCommon.Model
{
    public static partial class PuConstants
    {
        public const string ANY_SUPPORTED_EXCEL_FILE_FILTER = "Excel files|*.xlsx;*.xlsm;*.xlsb;*.xls;*.xltx;*.xltm;*.xlt";
    }
}
