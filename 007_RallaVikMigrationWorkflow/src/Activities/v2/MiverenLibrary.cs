/*
 * Creates a MIVEREN library provisioning object for the current source item and publishes it as
 * the workflow's provision object. It then lets ProvisionActivity run any nested child activities.
 * The package and option keys default to library-specific values, which a binding can replace.
 */
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class MiverenLibrary : MiverenMigrationActivity
    {
        protected const string LibraryCategory = "Library";

        [DefaultValue(null)]
        [Category(LibraryCategory)]
        public InArgument<string> Title { get; set; }

        [DefaultValue(null)]
        [Category(LibraryCategory)]
        public InArgument<string> Description { get; set; }

        /// <summary>
        /// The object is built from the source item's name and both keys. Overrides are applied
        /// next, then the object is published.
        /// </summary>
        protected override void Execute(MigrationActivityContext context)
        {
            var packageKey = PackageKey.Get(context.ActivityContext);
            var optionKey = OptionKey.Get(context.ActivityContext);
            var name = Name.Get(context.ActivityContext);
            var title = Title.Get(context.ActivityContext);
            var description = Description.Get(context.ActivityContext);
            var destinationServerRelativePathOverride = DestinationServerRelativePathOverride.Get(context.ActivityContext);

            var library = new ProvisionMiverenLibrary(context.SourceItem.Name, packageKey, optionKey);

            // A blank Name, Title or Description keeps the value the object already holds. Only a
            // non-blank value replaces it.
            library.Name = string.IsNullOrWhiteSpace(name) ? library.Name : name;
            library.Title = string.IsNullOrWhiteSpace(title) ? library.Title : title;
            library.Description = string.IsNullOrWhiteSpace(description) ? library.Description : description;
            library.CanReparent = CanReparent;
            // The path override is assigned even when it is null, so an unbound argument clears
            // any value the object held.
            library.DestinationServerRelativePathOverride = destinationServerRelativePathOverride;

            // The object must be published before base.Execute, because child activities read it
            // through context.ProvisionObject.
            context.ProvisionObject = library;

            base.Execute(context);
        }

        /// <inheritdoc />
        public override InArgument<string> PackageKey { get; set; } = "MV_DMF";

        /// <inheritdoc />
        public override InArgument<string> OptionKey { get; set; } = "MV_DMF_Create_Library";
    }
}
