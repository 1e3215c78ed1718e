using System.Globalization;

namespace PuCommon.Model.Resources
{
    public static partial class PuResourcesManager
    {
        /// <summary>
        /// The suffix of localized resource files for the user interface language, e.g. "en-us".
        /// </summary>
        public static string GetLanguageSuffix()
        {
            return CultureInfo.CurrentUICulture.Name.ToLowerInvariant();
        }
    }
}
