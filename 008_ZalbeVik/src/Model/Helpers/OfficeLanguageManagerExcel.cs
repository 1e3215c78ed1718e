using PowerUser.Model.Helpers;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Excel's language.
    /// </summary>
    public class OfficeLanguageManagerExcel : OfficeLanguageManager
    {
    }
}
