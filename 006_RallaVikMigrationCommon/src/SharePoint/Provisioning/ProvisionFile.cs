/*
 * Describes one source item to be provisioned as a SharePoint file. It keeps the source item
 * itself, the content type, and the item's creation and modification times as read when the object
 * is constructed.
 */
using System;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public sealed class ProvisionFile : ProvisionBaseObject, IProvisionFile
    {
        public ProvisionFile(ISourceItem item, string contentType) : base(item.Name, SPObjectType.File)
        {
            SourceItem = item;
            ContentType = contentType;
            Created = item.Created;
            Modified = item.Modified;
        }

        public string ContentType { get; set; }
        public DateTime Created { get; }
        public DateTime Modified { get; }
        public ISourceItem SourceItem { get; }
    }
}
