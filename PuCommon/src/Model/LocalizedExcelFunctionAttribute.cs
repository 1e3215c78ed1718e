using System;
using ExcelDna.Integration;
using PuCommon.Properties;

namespace PuCommon.Model
{
    /// <summary>
    /// An Excel function whose description is the translation of a key. The description keeps its
    /// example apart with the line separator, which fills the "{0}" of the translated text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LocalizedExcelFunctionAttribute : ExcelFunctionAttribute
    {
        public LocalizedExcelFunctionAttribute(string key) : this(key, " ")
        {
        }

        public LocalizedExcelFunctionAttribute(string key, string lineSeparator)
        {
            Description = string.Format(Translations.ResourceManager.GetString(key, Translations.Culture) ?? key, lineSeparator);
        }
    }

    /// <summary>
    /// An Excel function argument whose description is the translation of a key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class LocalizedExcelArgumentAttribute : ExcelArgumentAttribute
    {
        public LocalizedExcelArgumentAttribute(string key)
        {
            Description = Translations.ResourceManager.GetString(key, Translations.Culture) ?? key;
        }
    }
}
