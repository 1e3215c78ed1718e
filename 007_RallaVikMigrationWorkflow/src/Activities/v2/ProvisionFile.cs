/*
 * Creates a file provisioning object from the current source item and a content type, which
 * defaults to "Document". It applies the name, reparenting flag and path override, publishes the
 * object as the workflow's provision object, and then runs nested child activities through
 * ProvisionActivity.
 */
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using FileProvisionObject = RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionFile;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class ProvisionFile : ProvisionActivity
    {
        protected const string FileCategory = "File";

        [RequiredArgument]
        [Category(FileCategory)]
        public InArgument<string> ContentType { get; set; } = "Document";

        protected override void Execute(MigrationActivityContext context)
        {
            var name = Name.Get(context.ActivityContext);
            var contentType = ContentType.Get(context.ActivityContext);
            var destinationServerRelativePathOverride = DestinationServerRelativePathOverride.Get(context.ActivityContext);

            // The whole source item is passed along with the content type.
            var file = new FileProvisionObject(context.SourceItem, contentType);

            // Only a non-blank Name replaces the object's value. The path override is assigned
            // even when null.
            file.Name = string.IsNullOrWhiteSpace(name) ? file.Name : name;
            file.CanReparent = CanReparent;
            file.DestinationServerRelativePathOverride = destinationServerRelativePathOverride;

            // The file must be published before base.Execute so child activities can attach
            // actions to it.
            context.ProvisionObject = file;

            base.Execute(context);
        }
    }
}
