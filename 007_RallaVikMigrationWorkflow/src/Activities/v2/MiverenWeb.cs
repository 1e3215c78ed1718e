/*
 * Creates a MIVEREN web (subsite) provisioning object for the current source item. It applies the
 * name, title, description, reparenting flag and path override, publishes the object as the
 * workflow's provision object, and then runs any child activities through ProvisionActivity. The
 * package and option keys have their own defaults.
 */
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class MiverenWeb : MiverenMigrationActivity
    {
        protected const string WebCategory = "Web";

        [DefaultValue(null)]
        [Category(WebCategory)]
        public InArgument<string> Title { get; set; }

        [DefaultValue(null)]
        [Category(WebCategory)]
        public InArgument<string> Description { get; set; }

        /// <summary>
        /// The object is built from the source item's name and both keys. The overrides come next,
        /// and publishing happens last.
        /// </summary>
        protected override void Execute(MigrationActivityContext context)
        {
            var name = Name.Get(context.ActivityContext);
            var packageKey = PackageKey.Get(context.ActivityContext);
            var optionKey = OptionKey.Get(context.ActivityContext);
            var title = Title.Get(context.ActivityContext);
            var description = Description.Get(context.ActivityContext);
            var destinationServerRelativePathOverride = DestinationServerRelativePathOverride.Get(context.ActivityContext);

            var web = new ProvisionMiverenWeb(context.SourceItem.Name, packageKey, optionKey);

            // A blank Name, Title or Description leaves the object's current value in place.
            web.Name = string.IsNullOrWhiteSpace(name) ? web.Name : name;
            web.Title = string.IsNullOrWhiteSpace(title) ? web.Title : title;
            web.Description = string.IsNullOrWhiteSpace(description) ? web.Description : description;
            web.CanReparent = CanReparent;
            // The override is copied even when null, so leaving it unbound clears it.
            web.DestinationServerRelativePathOverride = destinationServerRelativePathOverride;

            // Publishing must come before base.Execute, because child activities read the
            // provision object from the shared workflow data.
            context.ProvisionObject = web;

            base.Execute(context);
        }

        /// <inheritdoc />
        public override InArgument<string> PackageKey { get; set; } = "MV";

        /// <inheritdoc />
        public override InArgument<string> OptionKey { get; set; } = "MV_Create_Site";
    }
}
