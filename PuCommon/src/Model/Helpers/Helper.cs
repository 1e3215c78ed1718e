using System.Text.RegularExpressions;

namespace PuCommon.Model.Helpers
{
    public static partial class Helper
    {
        // A licence key is one or more groups of letters and digits joined by single hyphens.
        private static readonly Regex LicenseKeyRegex = new Regex("^[A-Za-z0-9]+(-[A-Za-z0-9]+)*$");

        public static bool IsLicenseKey(string licenseKey)
        {
            return !string.IsNullOrWhiteSpace(licenseKey) && LicenseKeyRegex.IsMatch(licenseKey);
        }
    }
}
