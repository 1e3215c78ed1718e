/*
 * Pairs a filter value with the text shown for it; ExtensionManager.GetHeaders gives both the same
 * string.
 */
namespace PowerUser.Model.Library.Filters
{
    public class FilterValue
    {
        public FilterValue(string value, string displayValue)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        public string Value { get; }

        public string DisplayValue { get; }
    }
}
