/*
 * Creates a folder provisioning object from the current source item and a content type, which
 * defaults to "Folder". It applies the name, reparenting flag and path override, publishes the
 * object for the workflow, and then runs any child activities in order through ProvisionActivity.
 */
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using FolderProvisionObject = RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionFolder;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class ProvisionFolder : ProvisionActivity
    {
        protected const string FolderCategory = "Folder";

        [RequiredArgument]
        [Category(FolderCategory)]
        public InArgument<string> ContentType { get; set; } = "Folder";

        protected override void Execute(MigrationActivityContext context)
        {
            var name = Name.Get(context.ActivityContext);
            var contentType = ContentType.Get(context.ActivityContext);
            var destinationServerRelativePathOverride = DestinationServerRelativePathOverride.Get(context.ActivityContext);

            // The object is built from the full source item and the content type that was read at
            // execution time.
            var folder = new FolderProvisionObject(context.SourceItem, contentType);

            // A blank Name keeps the object's existing value. CanReparent and the path override
            // are copied as they are, null included.
            folder.Name = string.IsNullOrWhiteSpace(name) ? folder.Name : name;
            folder.CanReparent = CanReparent;
            folder.DestinationServerRelativePathOverride = destinationServerRelativePathOverride;

            // The folder is published before base.Execute, because children read it through the
            // shared workflow data.
            context.ProvisionObject = folder;

            base.Execute(context);
        }
    }
}
