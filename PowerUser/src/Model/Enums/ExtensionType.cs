namespace PowerUser.Model.Enums
{
    /// <summary>
    /// The kind of content a library extension brings.
    /// </summary>
    public enum ExtensionType
    {
        Icons,
        Pictures,
        Charts,
        Maps
    }

    public static class ExtensionTypeExtensions
    {
        /// <summary>
        /// The name of the extension's properties resource, e.g. "IconsProperties" for
        /// {Assembly}.Properties.IconsProperties.resx.
        /// </summary>
        public static string GetPropertiesFileName(this ExtensionType extensionType)
        {
            return extensionType + "Properties";
        }
    }
}
