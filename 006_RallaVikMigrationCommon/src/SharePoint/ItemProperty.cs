namespace RallaVik.Migration.Common.SharePoint
{
    /// <summary>
    /// A named field value to write to a SharePoint item.
    /// </summary>
    public class ItemProperty
    {
        public ItemProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; set; }
    }
}
