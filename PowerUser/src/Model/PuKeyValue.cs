namespace PowerUser.Model
{
    /// <summary>
    /// One key and its value, kept in a shape's alternative text.
    /// </summary>
    public class PuKeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public PuKeyValue()
        {
        }

        public PuKeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
