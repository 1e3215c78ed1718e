/*
 * Describes a document library to provision with SPObjectType.DocumentLibrary as its target type.
 * The title defaults to the name and the description to an empty string.
 */
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    /// <summary>
    /// Provision Library Class
    /// </summary>
    public sealed class ProvisionLibrary : ProvisionBaseObject, IProvisionLibrary
    {
        /// <summary>
        /// A null templateName stays null, and every boolean setting starts as false.
        /// </summary>
        public ProvisionLibrary(string name, string templateName = null) : base(name, SPObjectType.DocumentLibrary)
        {
            Title = name;
            Description = string.Empty;
            TemplateName = templateName;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string TemplateName { get; set; }
        public bool ShowOnQuickLaunch { get; set; }
        public bool EnableVersioning { get; set; }
        public bool EnableMinorVersions { get; set; }
    }
}
