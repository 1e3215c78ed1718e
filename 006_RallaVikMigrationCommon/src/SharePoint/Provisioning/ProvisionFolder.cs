using System;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    /// <summary>
    /// Provision Folder Class
    /// </summary>
    public sealed class ProvisionFolder : ProvisionBaseObject, IProvisionFolder
    {
        /// <summary>
        /// Provision Folder
        /// </summary>
        /// <param name="item">SourceItem representing any directory in folder structure.</param>
        /// <param name="contentType">Content Type of the item</param>
        public ProvisionFolder(ISourceItem item, string contentType) : this(item.Name, contentType, item.Created, item.Modified)
        {
        }

        /// <summary>
        /// Provision Folder
        /// </summary>
        /// <param name="name">The name of the folder</param>
        /// <param name="contentType">The folder content type</param>
        /// <param name="created">The DateTime object representing the date+time when the FOLDER WAS CREATED ON THE DISK - NOT WHEN THE FILE IS CREATED IN SHAREPOINT</param>
        /// <param name="modified">The DateTime object representing the date+time when the FOLDER WAS LAST MODIFIED ON THE DISK - NOT WHEN IS MODIFIED IN SHAREPOINT</param>
        public ProvisionFolder(string name, string contentType, DateTime created, DateTime modified) : base(name, SPObjectType.Folder)
        {
            // Created and Modified hold the disk timestamps of the source folder and are fixed
            // once the object is constructed.
            ContentType = contentType;
            Created = created;
            Modified = modified;
        }

        public string ContentType { get; set; }
        public DateTime Created { get; }
        public DateTime Modified { get; }
    }
}
