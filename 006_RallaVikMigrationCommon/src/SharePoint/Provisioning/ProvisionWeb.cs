namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    /// <summary>
    /// Provision Web Class
    /// </summary>
    public sealed class ProvisionWeb : ProvisionBaseObject, IProvisionWeb
    {
        /// <summary>
        /// Provision Web Constructor
        /// </summary>
        /// <param name="name">Name of the web</param>
        /// <param name="templateName">The web template</param>
        public ProvisionWeb(string name, string templateName) : base(name, SPObjectType.Web)
        {
            Title = name;
            Description = string.Empty; //default to non-null, as null will break target SP when creating a web
            TemplateName = templateName;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string TemplateName { get; set; }
    }
}
