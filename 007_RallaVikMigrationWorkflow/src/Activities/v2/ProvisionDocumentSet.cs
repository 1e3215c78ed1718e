/*
 * Creates a document set provisioning object from the current source item and a content type,
 * which defaults to "Document Set". It applies the name, reparenting and path overrides, publishes
 * the object, then runs any child activities. Linked-action activities nested inside therefore
 * attach to this document set.
 */
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using DocumentSetProvisionObject = RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionDocumentSet;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class ProvisionDocumentSet : ProvisionActivity
    {
        protected const string DocumentSetCategory = "Document Set";

        [RequiredArgument]
        [Category(DocumentSetCategory)]
        public InArgument<string> ContentType { get; set; } = "Document Set";

        protected override void Execute(MigrationActivityContext context)
        {
            var name = Name.Get(context.ActivityContext);
            var contentType = ContentType.Get(context.ActivityContext);
            var destinationServerRelativePathOverride = DestinationServerRelativePathOverride.Get(context.ActivityContext);

            // Unlike the MIVEREN activities, this one passes the whole source item rather than
            // only its name.
            var folder = new DocumentSetProvisionObject(context.SourceItem, contentType);

            // A blank Name keeps the object's value. CanReparent and the path override are copied
            // unconditionally, so null clears the path.
            folder.Name = string.IsNullOrWhiteSpace(name) ? folder.Name : name;
            folder.CanReparent = CanReparent;
            folder.DestinationServerRelativePathOverride = destinationServerRelativePathOverride;

            // The object is published before base.Execute, so children see the document set.
            context.ProvisionObject = folder;

            base.Execute(context);
        }
    }
}
