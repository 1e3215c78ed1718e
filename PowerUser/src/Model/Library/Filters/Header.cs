using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PowerUser.Model.Library.Filters
{
    /// <summary>
    /// One column of a library's filters: its title, its kind and one value per library item.
    /// A column is written "Title [kind]", e.g. "Id [id]" or "Search [search]"; without a kind it is
    /// a plain filter.
    /// </summary>
    public class Header
    {
        public const string ID = "id";
        public const string SEARCH = "search";

        private static readonly Regex HeaderRegex = new Regex(@"^(?<title>.*?)\s*(\[(?<kind>[^\]]*)\])?$");

        public string Title { get; private set; }

        public string Kind { get; private set; }

        public int Index { get; private set; }

        public List<FilterValue> Data { get; } = new List<FilterValue>();

        public bool IsId => Kind == ID;

        public bool IsSearch => Kind == SEARCH;

        public static Header CreateHeader(string text, int index)
        {
            var match = HeaderRegex.Match(text.Trim());
            return new Header
            {
                Title = match.Groups["title"].Value,
                Kind = match.Groups["kind"].Success ? match.Groups["kind"].Value.Trim().ToLowerInvariant() : null,
                Index = index
            };
        }

        public void AddData(string value, string displayValue)
        {
            Data.Add(new FilterValue(value, displayValue));
        }
    }
}
