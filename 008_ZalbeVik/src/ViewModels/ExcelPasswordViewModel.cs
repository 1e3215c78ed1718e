/*
 * Applies the password passed to DoSetPassword to Excel's active workbook.
 */
using PowerUser.ViewModels;
using ZalbeVik.Model.Helpers;

namespace ZalbeVik.ViewModels
{
   internal class ExcelPasswordViewModel : PasswordViewModel
    {
        protected override void DoSetPassword(string password)
        {
            ConstantsExcel.Instance.Application.ActiveWorkbook.Password = password;
        }
    }
}
