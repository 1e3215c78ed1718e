using System;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    /// <summary>
    /// Provision Document Set Class
    /// </summary>
    public sealed class ProvisionDocumentSet : ProvisionBaseObject, IProvisionFolder
    {
        /// <summary>
        /// Provision Document Set
        /// </summary>
        /// <param name="item">SourceItem reprensentation any file in HD.</param>
        /// <param name="contentType">Content Type of the item</param>
        public ProvisionDocumentSet(ISourceItem item, string contentType) : this(item.Name, contentType, item.Created, item.Modified)
        {
        }

        /// <summary>
        /// Provision Document Set
        /// </summary>
        /// <param name="name">The name of the file, including extension</param>
        /// <param name="contentType">The content type of the file</param>
        /// <param name="created">The DateTime object representing the date+time when the FILE WAS CREATED ON THE DISK - NOT WHEN THE FILE IS CREATED IN SHAREPOINT</param>
        /// <param name="modified">The DateTime object representing the date+time when the FILE WAS LAST MODIFIED ON THE DISK - NOT WHEN IS MODIFIED IN SHAREPOINT</param>
        public ProvisionDocumentSet(string name, string contentType, DateTime created, DateTime modified) : base(name, SPObjectType.DocumentSet)
        {
            ContentType = contentType;
            Created = created;
            Modified = modified;
        }

        public string ContentType { get; set; }
        public DateTime Created { get; }
        public DateTime Modified { get; }
    }
}
