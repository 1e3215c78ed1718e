using PowerUser.Model.Helpers;

namespace ZalbeVik.Model.Helpers
{
    /// <summary>
    /// Excel's fonts.
    /// </summary>
    public class OfficeFontHelperExcel : OfficeFontHelper
    {
    }
}
